using Lantedor.Mobile.Core.Events;

namespace Lantedor.Mobile.Video.Interfaces
{
    /// <summary>
    /// Published once a snapshot taken from video is processed; the payload tells whether it
    /// succeeded.
    /// </summary>
    public class VideoSnapshotProcessedEvent : BroadcastEvent<bool>
    {
    }
}
