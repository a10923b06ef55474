using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Interfaces.Models {
    /// <summary>
    /// Exposes the playback state of the time control given to SetVideoTimeControl; the commands
    /// act on that control.
    /// </summary>
    public interface IVideoPlayerControlsModel : IModel, INotifyPropertyChanged, IDisposable {               
        /// <summary>
        /// Gets a value indicating if playback is possible.
        /// </summary>
        bool CanPlayback { get; }

        /// <summary>
        /// Gets a value indicating if playing live is possible.
        /// </summary>
        bool CanPlayLive { get; }
 
        /// <summary>
        /// Gets a value indicating if the video is playing live.
        /// </summary>
        bool IsLive { get; }

        /// <summary>
        /// Gets a value indicating if the video is playing.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// Gets the current time. In case of live mode, the precise value is not indicated (no smooth time progression).
        /// </summary>
        DateTime Time { get; }

        /// <summary>
        /// Sets the video controllable.
        /// </summary>
        void SetVideoTimeControl(IVideoTimeControl videoTimeControl);

        /// <summary>
        /// PlayLiveAsync leaves playback; ResumeAsync continues from the current time.
        /// </summary>
        Task PauseAsync();
        Task PlayLiveAsync();
        Task ResumeAsync();
        /// <summary>
        /// Skips the video by <see cref="seekDelta"/>.
        /// </summary>
        /// <param name="seekDelta">The amount of seconds to skip (can be negative to reverse seek the video).</param>
        Task SeekAsync(int seekDelta);
        /// <summary>
        /// Seeks to an absolute time, unlike the overload that skips by seconds.
        /// </summary>
        Task SeekAsync(DateTime seekTime);                
    }
}
