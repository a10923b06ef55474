/*
 * Turns an IVideoTimeControl into bindable playback-control state. Pause, resume, play-live and
 * seek calls are forwarded to the attached control, and its events become property-change
 * notifications. SetVideoTimeControl must run before the commands do anything useful: it detaches
 * handlers from the previous control, attaches them to the new one and refreshes every property.
 * IsPlaying and Time are read straight from the control. IsLive, CanPlayLive and CanPlayback are
 * cached copies that the control's events keep current, and they are not updated while the model
 * is paused.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Models
{
    public class VideoPlayerControlsModel : ModelBase, IVideoPlayerControlsModel
    {
        #region Fields

        private IVideoTimeControl? _videoTimeControl;
        /// <summary>
        /// Both capability flags start true, the same fallback RaiseAllProperties uses when no
        /// control is attached.
        /// </summary>
        private bool _canPlayback = true;
        private bool _canPlayLive = true;

        #endregion

        #region Properties

        /// <summary>
        /// Indicate if the player can be in download and playback mode. 
        /// </summary>
        public bool CanPlayback
        {
            get => _canPlayback;
            set
            {
                // An equal value returns early, so repeating a value raises no notification.
                if (_canPlayback == value) return;
                _canPlayback = value;
                RaisePropertyChanged(nameof(CanPlayback));
            }
        }

        /// <summary>
        /// Indicate if the player can play live video. 
        /// </summary>
        public bool CanPlayLive
        {
            get => _canPlayLive;
            set
            {
                if (_canPlayLive == value) return;
                _canPlayLive = value;
                RaisePropertyChanged(nameof(CanPlayLive));
            }
        }

        /// <inheritdoc />
        public bool IsLive { get; private set; } = true;

        /// <inheritdoc />
        public bool IsPlaying => _videoTimeControl?.IsPlaying ?? false;

        /// <inheritdoc />
        public DateTime Time => _videoTimeControl?.Time ?? DateTime.UtcNow;

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public async Task PauseAsync()
        {
            // With no control attached, the await on a null reference throws. That exception, like
            // any other from the control, is traced as a warning and not rethrown.
            try
            {
// ReSharper disable once PossibleNullReferenceException
                await _videoTimeControl.Pause();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while pausing in CameraVideoPlayerControlsModel", exc);
            }
        }

        /// <inheritdoc />
        public async Task PlayLiveAsync()
        {
            try
            {
// ReSharper disable once PossibleNullReferenceException
                await _videoTimeControl.PlayLive();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while playing live in CameraVideoPlayerControlsModel", exc);
            }
        }

        /// <inheritdoc />
        public async Task ResumeAsync()
        {
            try
            {

// ReSharper disable once PossibleNullReferenceException
                await _videoTimeControl?.Resume()!;
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while resuming video in CameraVideoPlayerControlsModel", exc);
            }
        }

        /// <inheritdoc />
        public async Task SeekAsync(int seekDelta)
        {
            // Example: seekDelta -15 with Time 10:00:30 gives 10:00:15, and +15 gives 10:00:45.
            // Without a control, Time is the current UTC time. int.MinValue makes Math.Abs throw
            // OverflowException here, outside the try of the overload being called.
            var deltaTimeSpan = TimeSpan.FromSeconds(Math.Abs(seekDelta));
            var seekDateTime = seekDelta < 0 ? Time - deltaTimeSpan : Time + deltaTimeSpan;
            await SeekAsync(seekDateTime);
        }

        /// <inheritdoc />
        public async Task SeekAsync(DateTime seekTime)
        {
            try
            {
// ReSharper disable once PossibleNullReferenceException
                await _videoTimeControl.Seek(seekTime);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while seeking in CameraVideoPlayerControlsModel", exc);
            }
        }

        /// <inheritdoc />
        public void SetVideoTimeControl(IVideoTimeControl videoTimeControl)
        {
            // Handlers leave the old control first, so it can no longer push updates into this
            // model.
            UnsubscribeVideoTimeControl();
            _videoTimeControl = videoTimeControl;
            SubscribeVideoTimeControl();
            // IsLive has no change-raising setter, so it is copied here and announced by
            // RaiseAllProperties below. That call also pulls CanPlayLive and CanPlayback from the
            // new control.
            IsLive = _videoTimeControl!.IsLive;
            RaiseAllProperties();
        }

        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches before dropping the reference, so the control's event delegates no
                // longer point at this model.
                UnsubscribeVideoTimeControl();
                _videoTimeControl = null;
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override void OnPause()
        {
            base.OnPause();
            // While paused, control events are not received; OnResume reattaches to whichever
            // control is current.
            UnsubscribeVideoTimeControl();
        }

        /// <inheritdoc />
        protected override void OnResume()
        {
            base.OnResume();
            SubscribeVideoTimeControl();
        }

        /// <inheritdoc />
        public override void RaiseAllProperties()
        {
            base.RaiseAllProperties();
            // Without a control, both flags fall back to true. Their setters raise only on an
            // actual change, while IsLive and IsPlaying are always raised.
            CanPlayLive = _videoTimeControl?.CanPlayLive ?? true;
            CanPlayback = _videoTimeControl?.CanPlayback ?? true;
            RaisePropertyChanged("IsLive");
            RaisePropertyChanged("IsPlaying");
        }

        #endregion

        #region Events' Handlers

        private void OnCanPlayLiveSet(object sender, bool canPlayLive)
        {
            CanPlayLive = canPlayLive;
        }

        private void OnCanPlaybackSet(object sender, bool canPlayback)
        {
            CanPlayback = canPlayback;
        }

        private void OnIsLiveChanged(object sender, bool isLive)
        {
            // The auto-property setter raises nothing, so the notification is sent explicitly.
            IsLive = isLive;
            RaisePropertyChanged(nameof(IsLive));
        }

        private void OnIsPlayingChanged(object sender, bool isPlaying)
        {
            // IsPlaying and Time read through to the control, so these handlers only announce the
            // change and ignore the event argument.
            RaisePropertyChanged(nameof(IsPlaying));
        }

        private void OnTimeChanged(object sender, DateTime time)
        {
            RaisePropertyChanged(nameof(Time));
        }

        #endregion

        #region Private Methods

        private void SubscribeVideoTimeControl()
        {
            // A null control makes subscribing and unsubscribing no-ops, so both can be called
            // before any control is set.
            if (_videoTimeControl == null) return;

            _videoTimeControl.TimeChanged += OnTimeChanged;
            _videoTimeControl.IsPlayingChanged += OnIsPlayingChanged;
            _videoTimeControl.IsLiveChanged += OnIsLiveChanged;
            _videoTimeControl.CanPlaybackSet += OnCanPlaybackSet;
            _videoTimeControl.CanPlayLiveSet += OnCanPlayLiveSet;
        }

        private void UnsubscribeVideoTimeControl()
        {
            if (_videoTimeControl == null) return;

            // Removes the same five handlers that SubscribeVideoTimeControl adds.
            _videoTimeControl.TimeChanged -= OnTimeChanged;
            _videoTimeControl.IsPlayingChanged -= OnIsPlayingChanged;
            _videoTimeControl.IsLiveChanged -= OnIsLiveChanged;
            _videoTimeControl.CanPlaybackSet -= OnCanPlaybackSet;
            _videoTimeControl.CanPlayLiveSet -= OnCanPlayLiveSet;
        }

        #endregion
    }
}
