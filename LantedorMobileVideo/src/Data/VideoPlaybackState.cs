/*
 * Stores whether a feed is live, whether it is playing and its current time, so that the playback
 * state can be saved and given back later. A new instance is live and playing, with the UTC time
 * at which it was created.
 */
using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.Data
{
    public class VideoPlaybackState
    {
        #region Properties

        public bool IsLive { get; set; } = true;

        public bool IsPlaying { get; set; } = true;

        public DateTime Time { get; set; } = DateTime.UtcNow;

        #endregion Properties

        /// <summary>
        /// A null control leaves every value as it was.
        /// </summary>
        public void SaveFrom(IVideoTimeControl videoTimeControl)
        {
            if (videoTimeControl == null)
            {
                return;
            }

            IsLive = videoTimeControl.IsLive;

            // Loading or a playback error also counts as playing, so a feed caught mid-load or in
            // error is saved as playing and not as paused.
            IsPlaying = videoTimeControl.IsPlaying
                     || videoTimeControl.IsLoading
                     || videoTimeControl.HasPlaybackError;

            Time = videoTimeControl.Time;
        }

        public override string ToString()
        {
            return $"IsLive : {IsLive}, IsPlaying : {IsPlaying}, Time : {Time}";
        }
    }
}
