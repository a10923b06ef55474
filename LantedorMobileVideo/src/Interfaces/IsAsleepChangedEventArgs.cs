/*
 * Event data saying whether the player went to sleep or woke up, with the playback state at that
 * moment. Both values are set once in the constructor.
 */
namespace Lantedor.Mobile.Video.Interfaces
{
    using Lantedor.Mobile.Video.Data;
    using System;

    public class IsAsleepChangedEventArgs : EventArgs
    {
        public bool IsAsleep { get; private set; }

        public VideoPlaybackState PlaybackStateOnChange { get; private set; }

        public IsAsleepChangedEventArgs(bool isAsleep, Data.VideoPlaybackState videoPlaybackState)
        {
            IsAsleep = isAsleep;
            PlaybackStateOnChange = videoPlaybackState;
        }
    }
}
