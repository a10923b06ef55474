using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// The part of a video feed that picks the camera and the stream to play.
    /// </summary>
    internal interface IVideoClientStreamSelectorImp : IVideoClientImp, IVideoClientTaskExecutor, IVideoStreamSelector
    {
    }
}
