using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// The part of a video feed that sends PTZ commands to its camera.
    /// </summary>
    internal interface IVideoClientPTZControlImp : IVideoClientImp, IVideoClientTaskExecutor, IPTZControl
    {
    }
}
