/*
 * Event data reporting whether video can stream, whether connectivity permits video, and the
 * reason for the change. All three values are set once through the constructor and never change.
 */
using System;

namespace Lantedor.Mobile.Video.Interfaces
{
    public class VideoStreamAvailabilityChangedEventArgs : EventArgs
    {
        public VideoStreamAvailabilityChangedEvent Reason { get; }
        public bool CanStream { get; }
        public bool ConnectivityAllowsVideo { get; }
        public VideoStreamAvailabilityChangedEventArgs(bool canStream, bool connectivityAllowsVideo, VideoStreamAvailabilityChangedEvent reason)
        {
            CanStream = canStream;
            ConnectivityAllowsVideo = connectivityAllowsVideo;
            Reason = reason;
        }
    }
}
