/*
 * Wraps an optional IVideoTimeControl for one video tile and republishes its live, playing and
 * time state as bindable properties. SetVideoTimeControl stores the control, hooks its three
 * change events and raises all properties. Each event handler then raises only the matching
 * property. OnPause detaches the same three handlers, OnResume reattaches them, and Dispose
 * detaches them and drops the control. The playback methods forward to the control and log any
 * exception as a warning instead of passing it to the caller.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Models
{
    /// <summary>
    /// Class to deliver video elements needed for a video stream tile.
    /// </summary>
    public class CameraTileModel : ModelBase, ICameraTileModel
    {
        /// <summary>
        /// Null until SetVideoTimeControl is called and again after Dispose; in those states the
        /// properties return their fallbacks: live, not playing, and the current UTC time.
        /// </summary>
        private IVideoTimeControl _videoTimeControl;

        /// <summary>
        /// Is the current stream live?
        /// </summary>
        public bool IsLive => _videoTimeControl?.IsLive ?? true;

        /// <summary>
        /// Is the stream currently playing?
        /// </summary>
        public bool IsPlaying => _videoTimeControl?.IsPlaying ?? false;

        /// <summary>
        /// Current stream time.
        /// </summary>
        public DateTime Time => _videoTimeControl?.Time ?? DateTime.UtcNow;

        /// <summary>
        /// Pause the video stream.
        /// </summary>
        /// <returns></returns>
        public async Task PauseAsync()
        {
            // Exceptions from the control are traced and swallowed, so callers of the playback
            // methods never see a failure.
            try
            {
                await _videoTimeControl?.Pause();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while pausing in CameraTileModel", exc, methodName: nameof(PauseAsync));
            }
        }

        /// <summary>
        /// Play the video stream.
        /// </summary>
        /// <returns></returns>
        public async Task PlayAsync()
        {
            try
            {
                // PlayLive is used here, so this jumps to the live stream rather than continuing
                // from a paused position; ResumeAsync covers that case.
                await _videoTimeControl?.PlayLive();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while playing live in CameraTileModel", exc, methodName: nameof(PlayAsync));
            }
        }

        /// <summary>
        /// Resume previously paused video stream.
        /// </summary>
        /// <returns></returns>
        public async Task ResumeAsync()
        {
            try
            {
                await _videoTimeControl?.Resume();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while resuming in CameraTileModel", exc, methodName: nameof(ResumeAsync));
            }
        }

        /// <summary>
        /// Seek the video stream.
        /// </summary>
        /// <param name="seekTime"></param>
        /// <returns></returns>
        public async Task SeekAsync(DateTime seekTime)
        {
            try
            {
                await _videoTimeControl.Seek(seekTime);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while seeking in CameraTileModel", exc, methodName: nameof(SeekAsync));
            }
        }

        /// <summary>
        /// Set video stream time control instance.
        /// </summary>
        /// <param name="videoTimeControl"></param>
        public void SetVideoTimeControl(IVideoTimeControl videoTimeControl)
        {
            // Any event subscribed here needs the matching removal in OnPause and Dispose and the
            // matching re-subscription in OnResume.
            _videoTimeControl = videoTimeControl;

            _videoTimeControl.IsLiveChanged += OnIsLiveChanged;
            _videoTimeControl.TimeChanged += OnTimeChanged;
            _videoTimeControl.IsPlayingChanged += OnPlayingChanged;

            // Raising every property lets bindings read the new control's values at once, before
            // it raises any event of its own.
            RaiseAllProperties();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The check covers a model disposed before any control was set.
                if (_videoTimeControl != null)
                {
                    _videoTimeControl.IsLiveChanged -= OnIsLiveChanged;
                    _videoTimeControl.TimeChanged -= OnTimeChanged;
                    _videoTimeControl.IsPlayingChanged -= OnPlayingChanged;
                }
                _videoTimeControl = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (_videoTimeControl != null)
            {
                _videoTimeControl.IsLiveChanged -= OnIsLiveChanged;
                _videoTimeControl.TimeChanged -= OnTimeChanged;
                _videoTimeControl.IsPlayingChanged -= OnPlayingChanged;
            }
        }

        /// <summary>
        /// OnResume reattaches the handlers but raises nothing itself, so a change made while
        /// paused reaches bindings only with the control's next event.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_videoTimeControl != null)
            {
                _videoTimeControl.IsLiveChanged += OnIsLiveChanged;
                _videoTimeControl.TimeChanged += OnTimeChanged;
                _videoTimeControl.IsPlayingChanged += OnPlayingChanged;
            }
        }

        /// <summary>
        /// Extends the base notification with the three stream properties so one call refreshes
        /// everything bound to the tile.
        /// </summary>
        public override void RaiseAllProperties()
        {
            base.RaiseAllProperties();

            RaisePropertyChanged(nameof(IsPlaying));
            RaisePropertyChanged(nameof(Time));
            RaisePropertyChanged(nameof(IsLive));
        }


        /// <summary>
        /// The event argument is ignored; the getter re-reads the value from the control.
        /// </summary>
        private void OnPlayingChanged(object sender, bool isPlaying)
        {
            RaisePropertyChanged(nameof(IsPlaying));
        }

        private void OnTimeChanged(object sender, DateTime time)
        {
            RaisePropertyChanged(nameof(Time));
        }

        private void OnIsLiveChanged(object sender, bool isLive)
        {
            RaisePropertyChanged(nameof(IsLive));
        }
    }
}
