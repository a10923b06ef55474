using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Video.Data;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Represents the playback behavior of a sequence of video images.
    /// </summary>
    public interface IVideoTimeControl {
        /// <summary>
        /// Gets a value indicating if playing live is possible.
        /// </summary>
        bool CanPlayLive { get; }

        /// <summary>
        /// Gets a value indicating if playback is possible.
        /// </summary>
        bool CanPlayback { get; }

        /// <summary>
        /// Gets the current time. In case of live mode, the precise value is not indicated (no smooth time progression).
        /// </summary>
        DateTime Time { get; }

        /// <summary>
        /// Indicates if playback has encounter error.
        /// </summary>
        bool HasPlaybackError { get; }

        /// <summary>
        /// Indicates whether new data has been received in the last seconds.
        /// </summary>
        bool IsAsleep { get; }

        /// <summary>
        /// Gets a value indicating if the video is playing live.
        /// </summary>
        bool IsLive { get; }

        /// <summary>
        /// Gets a value indicating if the video is loading.
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Gets a value indicating if the video is playing.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// Occurs when <see cref="CanPlayLive"/> is initialize or its value modified.
        /// </summary>
        event EventHandler<bool> CanPlayLiveSet;

        /// <summary>
        /// Occurs when <see cref="CanPlayback"/> is initialize or its value modified.
        /// </summary>
        event EventHandler<bool> CanPlaybackSet;

        /// <summary>
        /// Occurs when <see cref="IsAsleep"/> is modified.
        /// </summary>
        event EventHandler<IsAsleepChangedEventArgs> IsAsleepChanged;

        /// <summary>
        /// Occurs when <see cref="IsLive"/> is modified.
        /// </summary>
        event EventHandler<bool> IsLiveChanged;

        /// <summary>
        /// Occurs when <see cref="IsLoading"/> is modified.
        /// </summary>
        event EventHandler<bool> IsLoadingChanged;

        /// <summary>
        /// Occurs when <see cref="IsPlaying"/> is modified.
        /// </summary>
        event EventHandler<bool> IsPlayingChanged;
        
        /// <summary>
        /// Occurs when the <see cref="Time"/> property is modified.
        /// </summary>
        event EventHandler<DateTime> TimeChanged;

        /// <summary>
        /// Occurs when a playback error occurs. When playback errors occurs, video synchronization might have been affected (some frames could have been corrupted).
        /// </summary>
        event EventHandler<VideoStreamingError> PlaybackErrorReceived;

        /// <summary>
        /// Pauses the playback of the sequence.
        /// </summary>
        Task Pause();
        
        /// <summary>
        /// Plays the sequence live.
        /// </summary>
        Task PlayLive();
        
        /// <summary>
        /// Resumes the playback of the sequence.
        /// </summary>
        Task Resume();
        
        /// <summary>
        /// Seeks the video timeline to the specified time.
        /// </summary>
        Task Seek(DateTime dateTime);
        
        /// <summary>
        /// Sets the playing capabilities.
        /// </summary>
        void SetPlayingCapabilities(bool canPlayLive, bool canPlayback);
        
        /// <summary>
        /// Sets the initial playback state of the video player.
        /// </summary>
        void SetInitialPlaybackState(VideoPlaybackState state);
    }
}
