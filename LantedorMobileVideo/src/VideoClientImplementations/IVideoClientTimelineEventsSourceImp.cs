using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// The part of a video feed that gets the timeline events of its camera.
    /// </summary>
    internal interface IVideoClientTimelineEventsSourceImp : IVideoClientImp, IVideoClientTaskExecutor, ITimelineEventsSource
    {
    }
}
