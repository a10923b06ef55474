using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// The part of a video feed that reports the details of its stream.
    /// </summary>
    internal interface IVideoClientStreamInfoImp : IVideoClientImp, IVideoStreamInfo
    {
    }
}
