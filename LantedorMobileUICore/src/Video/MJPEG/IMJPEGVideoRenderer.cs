/*
 * Extends INativeVideoRenderer with loading an image from an FFImageLoading TaskParameter.
 */
using FFImageLoading.Work;

namespace Lantedor.Mobile.UI.Core.Video.MJPEG
{
    internal interface IMJPEGVideoRenderer : INativeVideoRenderer
    {
        void LoadImage(TaskParameter imageLoadingTask);
    }
}
