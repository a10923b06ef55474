using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Interfaces.Models {
    /// <summary>
    /// Per-tile playback state for multi-camera views; time controls need a control set through
    /// SetVideoTimeControl first.
    /// </summary>
    public interface ICameraTileModel : IModel, INotifyPropertyChanged, IDisposable  {
        /// <summary>
        /// Gets a boolean indicating if the tile is in live mode.
        /// </summary>
        bool IsLive { get; }

        /// <summary>
        /// Gets a boolean indicating if the video is playing.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// Gets the time.
        /// </summary>
        DateTime Time { get; }

        /// <summary>
        /// Sets the video controllable.
        /// </summary>
        void SetVideoTimeControl(IVideoTimeControl videoTimeControl);

        /// <summary>
        /// Commands forwarded to the video time control set on this model.
        /// </summary>
        Task PauseAsync();
        Task PlayAsync();
        Task ResumeAsync();
        Task SeekAsync(DateTime seekTime);
    }
}
