using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// The part of a video feed that passes on the frames of its video client.
    /// </summary>
    internal interface IVideoClientStreamImp : IVideoClientImp, IVideoStream
    {
    }
}
