/*
 * Keeps the live and playback time-control state for one camera's video client and turns Pause,
 * PlayLive, Resume and Seek into client calls that run through the base class's
 * ExecuteVideoClientTaskAsync. The local flags for asking for live, seeking and paused cover the
 * time between a request and the client reporting it, and they are combined with the client's
 * state and streaming status into IsLive, IsLoading, IsPlaying and Time. While a client is
 * subscribed, its time, state and streaming-status events drive these change events and the error
 * reports. On sleep or unsubscribe the position is saved into a VideoPlaybackState, and
 * RestorePlaybackStateAsync replays it once the control is awake again.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Extensions;
using Lantedor.Mobile.Video.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <inheritdoc cref="IVideoClientTimeControlImp"/>
    internal class VideoClientTimeControlImp : VideoClientImpBase, IVideoClientTimeControlImp
    {
        /// <summary>
        /// Merged state and streaming-status subscription, created in SubscribeToVideoClient and
        /// disposed on unsubscribe or dispose.
        /// </summary>
        private IDisposable _stateAndStreamingStatusObservableSubscription;

        /// <summary>
        /// Last error mapped from the streaming status; it is used when the client state is an
        /// error that maps to None, and it is reset on unsubscribe.
        /// </summary>
        private VideoStreamingError _lastStreamingStatusError;

        /// <summary>
        /// True from a live request until OnCurrentTimeChanged sees the client report live; until
        /// then IsLive and IsLoading already report the requested live mode.
        /// </summary>
        private bool _isAskingForLive = false;
        /// <summary>
        /// True from a seek request until the client's time comes within LiveTolerance of
        /// _seekDateTime; while it is true, Time returns _seekDateTime.
        /// </summary>
        private bool _isSeeking = false;
        private bool _isPaused;

        private DateTime _seekDateTime;

        private bool _canPlayLive;
        private bool _canPlayback;

        /// <summary>
        /// Starts asleep; waking restores the saved playback state.
        /// </summary>
        private bool _isAsleep = true;

        /// <summary>
        /// These setters raise their main-thread notifications only when the value actually
        /// changes.
        /// </summary>
        private bool IsAskingForLive
        {
            get => _isAskingForLive;
            set
            {
                if (_isAskingForLive != value)
                {
                    _isAskingForLive = value;
                    IsAskingForLiveChanged();
                }
            }
        }

        private bool IsSeeking
        {
            get => _isSeeking;
            set
            {
                if (_isSeeking != value)
                {
                    _isSeeking = value;
                    IsSeekingChanged();
                }
            }
        }

        private bool IsPaused
        {
            get => _isPaused;
            set
            {
                if (_isPaused != value)
                {
                    _isPaused = value;
                    IsPausedChanged();
                }
            }
        }

        private Guid CameraId => VideoClient?.CameraId ?? Guid.Empty;

        /// <summary>
        /// When neither mode is allowed, SetPlayingCapabilities puts the control to sleep.
        /// </summary>
        private bool CanPlayVideo => _canPlayLive || _canPlayback;

        /// <summary>
        /// Without a client, both parts fall back to the saved state's IsPlaying, so a saved
        /// playing state reads as loading.
        /// </summary>
        private bool VideoClientIsLoading => (VideoClient?.State.IsLoading() ?? _videoPlaybackState.IsPlaying) ||
                                             (VideoClient?.Info?.StreamingStatus.IsLoading() ?? _videoPlaybackState.IsPlaying);

        private bool VideoClientIsPlaying => (VideoClient?.State.IsPlaying() ?? _videoPlaybackState.IsPlaying) ||
                                             (VideoClient?.Info?.StreamingStatus.IsPlaying() ?? _videoPlaybackState.IsPlaying);

        /// <summary>
        /// Defaults to 5000 ms when there is no client; it serves both the near-live check in Seek
        /// and the end-of-seek check in OnCurrentTimeChanged.
        /// </summary>
        private double LiveTolerance => VideoClient?.LiveTolerance ?? 5000;

        /// <inheritdoc />
        public DateTime Time =>
            IsSeeking ? _seekDateTime :
            VideoClient != null && VideoClient.CurrentTime != DateTime.MinValue && !HasPlaybackError ? VideoClient.CurrentTime : _videoPlaybackState.Time;

        /// <inheritdoc />
        public bool HasPlaybackError => ((VideoClient?.Info?.StreamingStatus.IsError() ?? false) ||
                                         (VideoClient?.State.IsError() ?? false)) && !IsPaused;

        /// <inheritdoc />
        public bool IsLive => (IsAskingForLive || (VideoClient?.IsLive ?? _videoPlaybackState.IsLive)) && !IsSeeking;

        /// <inheritdoc />
        public bool IsLoading => !HasPlaybackError && (VideoClientIsLoading || IsSeeking || IsAskingForLive) && !IsPaused && !IsPlaying;

        /// <inheritdoc />
        public bool IsPlaying => !HasPlaybackError && VideoClientIsPlaying && !IsPaused;

        /// <inheritdoc />
        public bool CanPlayLive
        {
            get => _canPlayLive;
            private set
            {
                // CanPlayLiveSet is raised on every assignment, even when the value is the same.
                _canPlayLive = value;
                CanPlayLiveSet?.Invoke(this, _canPlayLive);
            }
        }

        /// <inheritdoc />
        public bool CanPlayback
        {
            get => _canPlayback;
            private set
            {
                _canPlayback = value;
                CanPlaybackSet?.Invoke(this, _canPlayback);
            }
        }

        /// <inheritdoc />
        public bool IsAsleep
        {
            get => _isAsleep;

            private set
            {
                // An unchanged value is ignored; otherwise OnIsAsleepChanged sets the field and
                // starts either a pause or a restore.
                if (_isAsleep == value) return;
                OnIsAsleepChanged(value);
            }
        }

        /// <inheritdoc />
        public event EventHandler<IsAsleepChangedEventArgs> IsAsleepChanged;

        /// <inheritdoc />
        public event EventHandler<bool> IsLiveChanged;

        /// <inheritdoc />
        public event EventHandler<bool> IsLoadingChanged;

        /// <inheritdoc />
        public event EventHandler<bool> IsPlayingChanged;

        /// <inheritdoc />
        public event EventHandler<DateTime> TimeChanged;

        /// <inheritdoc />
        public event EventHandler<bool> CanPlayLiveSet;

        /// <inheritdoc />
        public event EventHandler<bool> CanPlaybackSet;

        /// <inheritdoc />
        public event EventHandler<VideoStreamingError> PlaybackErrorReceived;

        /// <summary>
        /// Saved state, read when there is no client and when restoring after sleep;
        /// SetInitialPlaybackState replaces it and Dispose sets it to null.
        /// </summary>
        private VideoPlaybackState _videoPlaybackState = new VideoPlaybackState();

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="eventAggregator">Prism event aggregator</param>
        public VideoClientTimeControlImp(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Pause video
        /// </summary>
        public async Task Pause()
        {
            if (!IsPaused)
            {
                // The flags change before the command runs, so state events show the pause at
                // once. Pause calls ExecuteVideoClientTaskAsync directly and skips the asleep
                // check, so it still pauses the client when the control is being put to sleep or
                // unsubscribed.
                IsPaused = true;
                IsAskingForLive = false;
                await ExecuteVideoClientTaskAsync(PauseInternal);
            }
        }

        /// <inheritdoc />
        public async Task PlayLive()
        {
            if (CanPlayLive)
            {
                IsPaused = false;
                IsAskingForLive = true;
                IsSeeking = false;

                await ExecutePlayerCommand(PlayLiveInternal);
            }
            else if (CanPlayback)
            {
                // When only playback is allowed, live is approximated by seeking ten seconds back.
                // With the default 5000 ms tolerance, 10000 ms is not near live, so Seek takes its
                // playback branch.
                await Seek(DateTime.UtcNow.AddSeconds(-10));
                await Resume();
            }
        }

        /// <inheritdoc />
        public async Task Resume()
        {
            if (CanPlayback)
            {
                IsPaused = false;

                await ExecutePlayerCommand(ResumeInternal);
            }
        }

        /// <inheritdoc />
        public async Task Seek(DateTime dateTime)
        {
            // Example: with a tolerance of 5000, a target 3 s ago gives 3000 < 5000, which counts
            // as near live. A future target gives a negative span, so it also counts.
            var isSeekingToCloseToLive = (DateTime.UtcNow - dateTime).TotalMilliseconds < LiveTolerance;
            var isSeekingInTheFuture = dateTime > DateTime.UtcNow;

            // When already live, a near-live or future target changes nothing.
            if (IsLive && (isSeekingInTheFuture || isSeekingToCloseToLive))
            {
                return;
            }

            // Otherwise such a target, or a camera that can only play live, switches to live
            // instead of seeking.
            if (isSeekingInTheFuture || isSeekingToCloseToLive || (!CanPlayback && CanPlayLive))
            {
                await PlayLive();
                Application.Current.Trace($"Debug", $"Seeked too close to live for camera {CameraId}", 
                    $"Seek time: {dateTime} {Environment.NewLine}" +
                    $"Current time: {DateTime.UtcNow} {Environment.NewLine}" +
                    $"Generation: {VideoClient?.StreamInstance?.Generation} {Environment.NewLine}" +
                    $"Play speed: {VideoClient?.Info?.PlaySpeed}", this);
                return;
            }

            if (CanPlayback)
            {
                IsAskingForLive = false;
                // The target is stored before IsSeeking changes, so the queued change handlers
                // already read it as Time.
                _seekDateTime = dateTime;
                IsSeeking = true;
                await ExecutePlayerCommand(() => SeekInternal(dateTime));
                // Every playback seek is followed by Resume, so RestorePlaybackStateAsync pauses
                // again afterwards when the saved state was not playing.
                await Resume();
            }
        }

        /// <inheritdoc />
        public void SetPlayingCapabilities(bool canPlayLive, bool canPlayback)
        {
            CanPlayback = canPlayback;
            CanPlayLive = canPlayLive;
            // The control is asleep when neither mode is allowed; through the IsAsleep setter,
            // only a change pauses or restores.
            IsAsleep = !CanPlayVideo;
        }

        /// <inheritdoc />
        public void SetInitialPlaybackState(VideoPlaybackState state)
        {
            if (state == null) return;
            _videoPlaybackState = state;

            // Rebuilds the flags from the saved state: live means asking for live, and not playing
            // means paused. Otherwise a seek is pending; for example, IsLive false with IsPlaying
            // true gives IsSeeking true, with the saved Time as the target.
            IsAskingForLive = _videoPlaybackState.IsLive;
            IsPaused = !_videoPlaybackState.IsPlaying;
            _seekDateTime = _videoPlaybackState.Time;
            IsSeeking = !(IsAskingForLive || IsPaused);

            // The restore starts in the background only when awake; otherwise it waits until the
            // control wakes.
            if (!IsAsleep)
            {
                RestorePlaybackStateAsync()
                    .OnException(exc =>
                    {
                        Application.Current.Trace($"Exception while trying to restore playback state from initial playback state",
                            exc);
                    })
                    .FireAndForget();
            }
        }

        /// <inheritdoc />
        protected override void SubscribeToVideoClient(IVideoClient videoClient)
        {
            base.SubscribeToVideoClient(videoClient);

            if (CanPlayVideo)
            {
                // Wakes the control without raising IsAsleepChanged, which also starts a
                // background restore of the saved state.
                OnIsAsleepChanged(false, false);
            }

            videoClient.CurrentTimeChanged += OnCurrentTimeChanged;

            // Both client events run the same handler, which re-raises playing and loading and
            // then reports any error.
            _stateAndStreamingStatusObservableSubscription = Observable.Merge(
                    Observable.FromEventPattern(
                        handler => videoClient.StateChanged += handler,
                        handler => videoClient.StateChanged -= handler),
                    Observable.FromEventPattern(
                        handler => videoClient.StreamingStatusChanged += handler,
                        handler => videoClient.StreamingStatusChanged -= handler))
                .Do(args =>
                {
                    TriggerPlayingStateChanged();
                    ProcessVideoClientErrorState();
                })
                .Subscribe();

            IsLoadingChanged?.Invoke(this, IsLoading);
        }

        /// <inheritdoc />
        protected override void OnVideoClientModeChanged()
        {
            base.OnVideoClientModeChanged();
            IsLiveChanged?.Invoke(this, IsLive);
        }

        /// <inheritdoc />
        protected override void UnsubscribeFromVideoClient(IVideoClient videoClient)
        {
            base.UnsubscribeFromVideoClient(videoClient);

            videoClient.CurrentTimeChanged -= OnCurrentTimeChanged;
            _lastStreamingStatusError = VideoStreamingError.None;

            _stateAndStreamingStatusObservableSubscription?.Dispose();
            _stateAndStreamingStatusObservableSubscription = null;

            // Going asleep through the field skips OnIsAsleepChanged, so no IsAsleepChanged event
            // is raised and the pause comes only from the call below.
            if (!IsAsleep && CanPlayVideo)
            {
                _isAsleep = true;
                _videoPlaybackState.SaveFrom(this);
            }

            // The pause is fire-and-forget and its errors are only traced.
            if (videoClient.StreamInstance != null && !IsDisposed)
            {
                Pause().OnException(exc =>
                    {
                        Application.Current
                            .Trace($"Exception while trying to pause on unsubscribe", exc);
                    })
                    .FireAndForget();
            }

            IsLoadingChanged?.Invoke(this, IsLoading);
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _stateAndStreamingStatusObservableSubscription?.Dispose();
                _stateAndStreamingStatusObservableSubscription = null;
                // Setting the field directly avoids the pause and the event that the setter would
                // trigger during disposal.
                _isAsleep = true;
                _videoPlaybackState = null;
            }

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// A live, playing state returns to live, and a live, paused state does nothing. A playback
        /// state seeks to the saved time and then resumes or pauses to match it.
        /// </summary>
        private async Task RestorePlaybackStateAsync()
        {
            if (!CanPlayVideo)
            {
                return;
            }

            if (_videoPlaybackState.IsLive && _videoPlaybackState.IsPlaying)
            {
                await PlayLive();
            }
            else if (!_videoPlaybackState.IsLive)
            {
                await Seek(_videoPlaybackState.Time);
                if (_videoPlaybackState.IsPlaying)
                {
                    await Resume();
                }
                else
                {
                    await Pause();
                }
            }
        }

        private async Task PauseInternal()
        {
            // The camera id is read before the await so that the trace names the camera that was
            // paused.
            var cameraIdOnPause = VideoClient?.CameraId;
            if (VideoClient != null) await VideoClient.PauseAsync();
            Application.Current.Trace($"Debug", $"Paused video for camera {cameraIdOnPause}", string.Empty, this);
        }

        private async Task PlayLiveInternal()
        {
            if (VideoClient != null) await VideoClient.PlayLiveAsync();
            Application.Current.Trace($"Debug", $"Playing live for camera {CameraId}", string.Empty, this);
        }

        private async Task ResumeInternal()
        {
            if(VideoClient != null) await VideoClient.ResumeAsync();
            Application.Current.Trace($"Debug", $"Resume camera {CameraId}", string.Empty, this);
        }

        private async Task SeekInternal(DateTime dateTime)
        {
            if (VideoClient != null)
                await VideoClient.SeekAsync(dateTime);
            Application.Current.Trace($"Debug", $"Seeked in playback for camera {CameraId}",
                $"Seek time: {dateTime} {Environment.NewLine}" +
                $"Generation: {VideoClient?.StreamInstance?.Generation} {Environment.NewLine}" +
                $"Play speed: {VideoClient?.Info?.PlaySpeed}", this);
        }

        /// <summary>
        /// Commands are dropped while asleep; exceptions are traced at Information level instead of
        /// reaching the caller.
        /// </summary>
        private async Task ExecutePlayerCommand(Func<Task> playerCommand)
        {
            if (IsAsleep)
            {
                return;
            }

            try
            {
                await ExecuteVideoClientTaskAsync(playerCommand);
            }
            catch (Exception exc)
            {
                TraceError(exc, "Information", "An exception occurred while executing player command");
            }
        }

        private void OnCurrentTimeChanged(object sender, EventArgs e)
        {
            if (IsSeeking)
            {
                // The seek counts as finished once the client's time is close to the target.
                // Example: with a target of 12:00:00 and a reported time of 12:00:03, 3000 < 5000
                // clears IsSeeking.
                if (Math.Abs((_seekDateTime - VideoClient.CurrentTime).TotalMilliseconds) < LiveTolerance)
                {
                    IsSeeking = false;
                }
            }

            // The live request ends when the client itself reports live, and IsLive then follows
            // the client.
            if (IsAskingForLive && VideoClient.IsLive)
            {
                IsAskingForLive = false;
            }

            // Raised on every client tick, even while seeking, when Time still returns the seek
            // target.
            TimeChanged?.Invoke(this, Time);
        }

        /// <summary>
        /// When triggerEvent is false, the state changes without IsAsleepChanged being raised;
        /// SubscribeToVideoClient uses this.
        /// </summary>
        private void OnIsAsleepChanged(bool isAsleep, bool triggerEvent = true)
        {
            _isAsleep = isAsleep;

            if (isAsleep)
            {
                // The state is saved before Pause sets IsPaused and clears IsAskingForLive.
                _videoPlaybackState.SaveFrom(this);

                Pause().OnException(exc =>
                    {
                        Application.Current
                            .Trace($"Exception while trying to pause on SetAsleep", exc);
                    })
                    .FireAndForget();
            }
            else
            {
                RestorePlaybackStateAsync()
                    .OnException(exc =>
                    {
                        Application.Current
                            .Trace($"Exception while trying to restore playback state from is asleep", exc);
                    })
                    .FireAndForget();
            }

            if (triggerEvent) IsAsleepChanged?.Invoke(this, new IsAsleepChangedEventArgs(isAsleep, _videoPlaybackState));
        }

        private void IsAskingForLiveChanged()
        {
            // Change notifications are queued to the main thread, so the disposed check runs when
            // the callback executes, not when it was queued.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (IsDisposed) return;

                IsLiveChanged?.Invoke(this, IsLive);
                IsLoadingChanged?.Invoke(this, IsLoading);
            });
        }

        private void IsSeekingChanged()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (IsDisposed) return;

                TimeChanged?.Invoke(this, Time);
                IsLiveChanged?.Invoke(this, IsLive);
                IsLoadingChanged?.Invoke(this, IsLoading);
            });
        }

        private void IsPausedChanged()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (IsDisposed) return;
                TriggerPlayingStateChanged();
            });
        }

        private void ProcessVideoClientErrorState()
        {
            var isVideoClientErrorState = VideoClient?.State.IsError() ?? false;
            var isStreamingError = VideoClient?.Info?.StreamingStatus.IsError() ?? false;

            // The streaming error is remembered even when the client state is not an error, so
            // that a later state error mapping to None can use it.
            if (isStreamingError)
            {
                _lastStreamingStatusError = VideoClient.Info.StreamingStatus.ToVideoStreamingError();
            }

            var error = VideoStreamingError.None;
            if (isVideoClientErrorState)
            {
                error = VideoClient.State.ToVideoStreamingError();
            }

            if (isVideoClientErrorState && error == VideoStreamingError.None)
            {
                error = _lastStreamingStatusError;
            }

            // When the client state is not an error, None is raised even if the streaming status
            // is in error. Nothing is raised while paused.
            if (!IsPaused)
            {
                PlaybackErrorReceived?.Invoke(this, error);
            }
        }

        private void TriggerPlayingStateChanged()
        {
            IsPlayingChanged?.Invoke(this, IsPlaying);
            IsLoadingChanged?.Invoke(this, IsLoading);
        }

        private void TraceError(Exception e, string level, string message)
        {
            Application.Current.Trace(level, message, e, this);
        }
    }
}
