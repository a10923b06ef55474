/*
 * Coordinates time control across the video feeds on the current page of a multi-feed layout.
 * Pause, resume, play-live and seek calls go out to every current feed, and the feeds' state is
 * combined into one set of properties and events. A saved VideoPlaybackState carries position and
 * live/playing status across page switches and feed-set replacements. It is saved from the
 * combined state before a page change or new pages while awake, or taken from a feed that reports
 * falling asleep. It is then pushed into the new page's feeds before their playback controller is
 * switched on and their sources load.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.VideoFeedBehaviors;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.MultiVideoFeedBehaviors
{
    public class MultiVideoFeedTimeControlBehavior : MultiVideoFeedBehaviorBase, IVideoTimeControl
    {
        #region Members

        /// <summary>
        /// Fallback state read by IsLive, IsPlaying and Time when no feed answers, and the state
        /// handed to feeds when a page is readied; SetInitialPlaybackState and a feed falling
        /// asleep replace it.
        /// </summary>
        private VideoPlaybackState _videoPlaybackState = new VideoPlaybackState();
        /// <summary>
        /// Belongs to the most recent LoadCurrentFeeds call, so starting a new load cancels loads
        /// still running for the page being left.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        private bool _canPlayback;
        private bool _canPlayLive;

        #endregion

        #region Properties

        public bool CanPlayback
        {
            get => _canPlayback;
            // Raises CanPlaybackSet on every assignment, even when the value is unchanged.
            private set
            {
                _canPlayback = value;
                CanPlaybackSet?.Invoke(this, value);
            }
        }

        public bool CanPlayLive
        {
            get => _canPlayLive;
            // Raises CanPlayLiveSet on every assignment, even when the value is unchanged.
            private set
            {
                _canPlayLive = value;
                CanPlayLiveSet?.Invoke(this, value);
            }
        }

        public Boolean HasPlaybackError
        {
            // A null feed list gives false, but All on an empty page gives true, so an empty page
            // reports an error.
            get => CurrentVideoFeeds?.All(videoFeed => videoFeed.HasPlaybackError) == true;
        }

        public Boolean IsAsleep
        {
            // Both a null list and an empty page count as asleep.
            get => CurrentVideoFeeds?.All(videoFeed => videoFeed.IsAsleep) ?? true;
        }

        public Boolean IsLive
        {
            // Once some feed is awake, the list is non-null, so the result is whether any awake
            // feed is live; otherwise the saved state answers.
            get => !IsAsleep
                ? CurrentVideoFeeds?.Any(videoFeed => videoFeed.IsLive && !videoFeed.IsAsleep) ?? _videoPlaybackState.IsLive
                : _videoPlaybackState.IsLive;
        }

        public Boolean IsLoading
        {
            get => CurrentVideoFeeds?.Any(videoFeed => videoFeed.IsLoading) == true;
        }

        public Boolean IsPlaying
        {
            // The saved state answers only when the list is null; an empty page gives false.
            get => CurrentVideoFeeds?.Any(videoFeed => videoFeed.IsPlaying) ?? _videoPlaybackState.IsPlaying;
        }

        public DateTime Time
        {
            // Reports the latest time among awake feeds: with feeds at t+5 s and t+7 s this gives
            // t+7 s. If no feed is awake, or the chosen feed isn't an IVideoTimeControl, the saved
            // time is used.
            get => (CurrentVideoFeeds?
                .Where(videoFeed => !videoFeed.IsAsleep)
                .OrderBy(videoFeed => videoFeed.Time)
                .LastOrDefault() as IVideoTimeControl)
                ?.Time ?? _videoPlaybackState.Time;
        }

        #endregion

        #region Events

        public event EventHandler<IsAsleepChangedEventArgs> IsAsleepChanged;

        public event EventHandler<bool> IsLiveChanged;

        public event EventHandler<bool> IsLoadingChanged;

        public event EventHandler<bool> IsPlayingChanged;

        public event EventHandler<DateTime> TimeChanged;

        public event EventHandler<bool> CanPlayLiveSet;

        public event EventHandler<bool> CanPlaybackSet;

        public event EventHandler<VideoStreamingError> PlaybackErrorReceived;

        #endregion

        #region IVideoTimeControl methods

        public async Task Pause()
        {
            // ToList snapshots the feeds; the lazy Select starts every pause when WhenAll
            // enumerates it, and a failure is traced as a warning rather than rethrown.
            IEnumerable<Task> pauseTasks = CurrentVideoFeeds
                .ToList()
                .Select(videoFeed => videoFeed.Pause());

            try
            {
                await Task.WhenAll(pauseTasks);
            }
            catch (Exception exc)
            {
                Xamarin.Forms.Application.Current.Trace(
                    "Warning",
                    $"Exception while pausing videoFeeds in multi video",
                    exc,
                    methodName: $"{nameof(Pause)}");
            }
        }

        public async Task PlayLive()
        {
            // Same fan-out as Pause: every current feed goes live in parallel and failures are
            // only traced.
            IEnumerable<Task> playTasks = CurrentVideoFeeds
                .ToList()
                .Select(videoFeed => videoFeed.PlayLive());

            try
            {
                await Task.WhenAll(playTasks);
            }
            catch (Exception exc)
            {
                Xamarin.Forms.Application.Current.Trace(
                    "Warning",
                    $"Exception while playing videoFeeds in multi video",
                    exc,
                    methodName: $"{nameof(PlayLive)}");
            }
        }

        public async Task Resume()
        {
            // Same fan-out as Pause, resuming each current feed.
            IEnumerable<Task> resumeTasks = CurrentVideoFeeds
                .ToList()
                .Select(videoFeed => videoFeed.Resume());

            try
            {
                await Task.WhenAll(resumeTasks);
            }
            catch (Exception exc)
            {
                Xamarin.Forms.Application.Current.Trace(
                    "Warning",
                    $"Exception while resuming videoFeeds in multi video",
                    exc,
                    methodName: $"{nameof(Resume)}");
            }
        }

        public async Task Seek(DateTime seekTime)
        {
            // Every current feed seeks to the same absolute time, so the feeds stay aligned.
            IEnumerable<Task> seekTasks = CurrentVideoFeeds
                .ToList()
                .Select(videoFeed => videoFeed.Seek(seekTime));

            try
            {
                await Task.WhenAll(seekTasks);
            }
            catch (Exception exc)
            {
                Xamarin.Forms.Application.Current.Trace(
                    "Warning",
                    $"Exception while seeking videoFeeds in multi video",
                    exc,
                    methodName: $"{nameof(Seek)}");
            }
        }

        #endregion

        #region Public methods

        public void SetInitialPlaybackState(VideoPlaybackState state)
        {
            // Idle feeds lose their playback controller even when state is null and the method
            // returns early.
            IdleVideoFeeds?.ForEach(idleFeed =>
            {
                idleFeed.ActivateBehavior<VideoFeedPlaybackControllerBehavior>(false);
            });

            if (state == null)
            {
                return;
            }

            _videoPlaybackState = state;

            CurrentVideoFeeds?.ForEach(videoFeed =>
            {
                videoFeed.SetInitialPlaybackState(state);
            });
        }

        public void SetInitialVideoFeedPages(IList<IList<IVideoFeed>> videoFeedPages)
        {
            // Calls the base directly, skipping the override below, so no state is saved from
            // feeds that are being set for the first time.
            base.SetVideoFeedPages(videoFeedPages);
        }

        public void SetPlayingCapabilities(bool canPlayLive, bool canPlayback)
        {
            {
                CanPlayback = canPlayback;
                CanPlayLive = canPlayLive;
            }
        }

        public override void SetVideoFeedPages(IList<IList<IVideoFeed>> videoFeedPages)
        {
            // Saves before base replaces the feeds, because afterwards the combined properties
            // read the new feeds.
            if (!IsAsleep)
            {
                _videoPlaybackState.SaveFrom(this);
            }

            base.SetVideoFeedPages(videoFeedPages);
        }

        #endregion

        #region Protected methods

        protected override async Task OnCurrentPageChanged(int previousPage)
        {
            // Order matters: the old page is deactivated, then the new feeds get the saved state
            // and an active controller before their sources start loading.
            await base.OnCurrentPageChanged(previousPage);

            // Indexes previousPage directly, so it must be a valid page index.
            VideoFeedPages?[previousPage].ForEach(videoFeed =>
            {
                videoFeed.ActivateBehavior<VideoFeedPlaybackControllerBehavior>(false);
            });

            ReadyCurrentFeedsToStart();

            LoadCurrentFeeds();
        }

        protected override async Task OnWillChangeCurrentPage(int previousPage)
        {
            await base.OnWillChangeCurrentPage(previousPage);

            // Runs while the old page's feeds are still current, so the saved time and live status
            // are theirs.
            if (!IsAsleep)
            {
                _videoPlaybackState.SaveFrom(this);
            }
        }

        protected override void OnSetVideoFeedPages()
        {
            base.OnSetVideoFeedPages();

            // Same ready-then-load sequence as a page change, using the state saved before the
            // pages were replaced.
            ReadyCurrentFeedsToStart();

            LoadCurrentFeeds();
        }

        protected override void SubscribeToVideoFeed(IVideoFeed videoFeed)
        {
            base.SubscribeToVideoFeed(videoFeed);

            // Each handler republishes the combined value rather than the single feed's argument.
            videoFeed.IsLiveChanged += OnVideoFeedIsLiveChanged;
            videoFeed.IsPlayingChanged += OnVideoFeedIsPlayingChanged;
            videoFeed.TimeChanged += OnVideoFeedTimeChanged;
            videoFeed.CanPlaybackSet += OnVideoFeedCanPlaybackSet;
            videoFeed.CanPlayLiveSet += OnVideoFeedCanPlayLiveSet;
            videoFeed.IsAsleepChanged += OnVideoFeedIsAsleepChanged;
        }

        protected override void UnsubscribeFromVideoFeed(IVideoFeed videoFeed)
        {
            // Mirrors SubscribeToVideoFeed so a removed feed no longer drives this behavior's
            // events.
            base.UnsubscribeFromVideoFeed(videoFeed);

            videoFeed.IsLiveChanged -= OnVideoFeedIsLiveChanged;
            videoFeed.IsPlayingChanged -= OnVideoFeedIsPlayingChanged;
            videoFeed.TimeChanged -= OnVideoFeedTimeChanged;
            videoFeed.CanPlaybackSet -= OnVideoFeedCanPlaybackSet;
            videoFeed.CanPlayLiveSet -= OnVideoFeedCanPlayLiveSet;
            videoFeed.IsAsleepChanged -= OnVideoFeedIsAsleepChanged;
        }

        #endregion

        #region Private methods

        private void OnVideoFeedTimeChanged(object sender, DateTime time)
        {
            // The feed's own time is ignored; listeners get the latest awake time from Time.
            TimeChanged?.Invoke(this, Time);
        }

        private void OnVideoFeedIsPlayingChanged(object sender, bool isPlaying)
        {
            IsPlayingChanged?.Invoke(this, IsPlaying);
        }

        private void OnVideoFeedIsLiveChanged(object sender, bool isLive)
        {
            IsLiveChanged?.Invoke(this, IsLive);
        }

        private void OnVideoFeedCanPlayLiveSet(object sender, bool e)
        {
            // Recomputed over all current feeds, so one feed losing live support doesn't clear
            // CanPlayLive while another keeps it.
            UpdateCanPlayLive();
        }

        private void OnVideoFeedCanPlaybackSet(object sender, bool e)
        {
            UpdateCanPlayback();
        }

        private void OnVideoFeedIsAsleepChanged(object sender, IsAsleepChangedEventArgs isAsleepEventArgs)
        {
            // Only falling asleep records the feed's state; waking is ignored.
            if (isAsleepEventArgs.IsAsleep)
            {
                _videoPlaybackState = isAsleepEventArgs.PlaybackStateOnChange;
            }
        }

        private void LoadCurrentFeeds()
        {
            // Cancels and disposes the previous source before replacing it, so earlier loads see
            // cancellation.
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = new CancellationTokenSource();
            IEnumerable<Task> loadTasks = CurrentVideoFeeds?.ToList().Select(videoFeed => videoFeed.LoadVideoSourceAsync(_tokenSource.Token));
            // Not awaited; failures are traced with the current page number, and the caller
            // returns at once.
            Task.WhenAll(loadTasks).OnException(exc => Application.Current.Trace(
                $"Exception while loading the videos for page : {CurrentPage}",
                exc,
                methodName: nameof(LoadCurrentFeeds))).FireAndForget();
        }

        private void ReadyCurrentFeedsToStart()
        {
            CurrentVideoFeeds?.ForEach(videoFeed =>
            {
                videoFeed.SetInitialPlaybackState(_videoPlaybackState);
                videoFeed.ActivateBehavior<VideoFeedPlaybackControllerBehavior>(true);
            });
        }

        private void UpdateCanPlayback()
        {
            // True if any current feed can play back; false for a null or empty page.
            CanPlayback = CurrentVideoFeeds?.Any(videoFeed => videoFeed.CanPlayback) == true;
        }

        private void UpdateCanPlayLive()
        {
            CanPlayLive = CurrentVideoFeeds?.Any(videoFeed => videoFeed.CanPlayLive) == true;
        }

        #endregion
    }
}
