/*
 * Presents one video feed by combining several feature implementations resolved from the
 * container: stream selection, stream info, the stream itself, time control, timeline events and
 * PTZ. All of them get the same context id, and those that need it share a single task
 * synchronizer. Events and members mostly forward to the matching implementation. Behaviors can be
 * attached to the feed. Dispose detaches the behaviors and then disposes and nulls each
 * implementation, after which the properties return fallback values.
 */
using DryIoc;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.Data.TimelineEvents;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.VideoClientImplementations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Video.Data
{
    internal class VideoFeed : IVideoFeed
    {
        #region Fields

        /// <summary>
        /// A new id for each feed, given to every implementation so that they all refer to the same
        /// feed.
        /// </summary>
        private Guid _contextGuid = Guid.NewGuid();
        private IList<IBehavior> _behaviors = new List<IBehavior>();
        private IVideoClientPTZControlImp _ptzControllableImp;
        private IVideoClientTimelineEventsSourceImp _timelineEventsSourceImp;
        private IVideoClientTimeControlImp _timeControlImp;
        private IVideoClientStreamImp _streamImp;
        private IVideoClientStreamInfoImp _streamInfoImp;
        private IVideoClientTaskSynchronizer _taskSynchronizer;
        private IVideoClientStreamSelectorImp _streamSelectorImp;

        #endregion Fields

        #region Cache

        /// <summary>
        /// Builds a new options object on each read. The 5 s sliding expiry ends an entry that goes
        /// unused for 5 s. The 30 s absolute expiry ends it even if it is read every 3 s.
        /// </summary>
        public static InMemoryCacheEntryOptions CacheEntryOptions
            => new InMemoryCacheEntryOptions()
           .SetSlidingExpiration(TimeSpan.FromSeconds(5))
           .SetAbsoluteExpiration(TimeSpan.FromSeconds(30))
           .SetPriority(InMemoryCacheItemPriority.Low);

        #endregion Cache

        #region Constructors

        /// <summary>
        /// The synchronizer is resolved first so it can be handed to the selector, time control,
        /// timeline and PTZ implementations. The stream and stream info implementations only get
        /// the context id.
        /// </summary>
        public VideoFeed()
        {
            Cache = GetService<ICache>();
            _taskSynchronizer = GetService<IVideoClientTaskSynchronizer>();

            _streamSelectorImp = GetService<IVideoClientStreamSelectorImp>();
            _streamSelectorImp.VideoFeedContextId = _contextGuid;
            _streamSelectorImp.VideoClientTaskSynchronizer = _taskSynchronizer;

            _streamInfoImp = GetService<IVideoClientStreamInfoImp>();
            _streamInfoImp.VideoFeedContextId = _contextGuid;
           
            _streamImp = GetService<IVideoClientStreamImp>();
            _streamImp.VideoFeedContextId = _contextGuid;

            _timeControlImp = GetService<IVideoClientTimeControlImp>();
            _timeControlImp.VideoFeedContextId = _contextGuid;
            _timeControlImp.VideoClientTaskSynchronizer = _taskSynchronizer;

            _timelineEventsSourceImp = GetService<IVideoClientTimelineEventsSourceImp>();
            _timelineEventsSourceImp.VideoFeedContextId = _contextGuid;
            _timelineEventsSourceImp.VideoClientTaskSynchronizer = _taskSynchronizer;

            _ptzControllableImp = GetService<IVideoClientPTZControlImp>();
            _ptzControllableImp.VideoFeedContextId = _contextGuid;
            _ptzControllableImp.VideoClientTaskSynchronizer = _taskSynchronizer;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Handlers are added directly to the implementation's event, so they must be removed
        /// before Dispose sets that implementation to null.
        /// </summary>
        public event EventHandler<IVideoData> DataReceived
        {
            add => _streamImp.DataReceived += value;
            remove => _streamImp.DataReceived -= value;
        }

        public event EventHandler<bool> IsLoadingChanged
        {
            add => _timeControlImp.IsLoadingChanged += value;
            remove => _timeControlImp.IsLoadingChanged -= value;
        }

        public event EventHandler<VideoStreamingError> PlaybackErrorReceived
        {
            add => _timeControlImp.PlaybackErrorReceived += value;
            remove => _timeControlImp.PlaybackErrorReceived -= value;
        }

        public event EventHandler StreamStarted
        {
            add => _streamImp.StreamStarted += value;
            remove => _streamImp.StreamStarted -= value;
        }

        public event EventHandler<bool> CanPlayLiveSet
        {
            add => _timeControlImp.CanPlayLiveSet += value;
            remove => _timeControlImp.CanPlayLiveSet -= value;
        }

        public event EventHandler<bool> CanPlaybackSet
        {
            add => _timeControlImp.CanPlaybackSet += value;
            remove => _timeControlImp.CanPlaybackSet -= value;
        }

        public event EventHandler<IList<ITimelineEventModel>> TimelineEventsReceived
        {
            add => _timelineEventsSourceImp.TimelineEventsReceived += value;
            remove => _timelineEventsSourceImp.TimelineEventsReceived -= value;
        }

        public event EventHandler<bool> IsLiveChanged
        {
            add => _timeControlImp.IsLiveChanged += value;
            remove => _timeControlImp.IsLiveChanged -= value;
        }

        public event EventHandler<IsAsleepChangedEventArgs> IsAsleepChanged
        {
            add => _timeControlImp.IsAsleepChanged += value;
            remove => _timeControlImp.IsAsleepChanged -= value;
        }

        public event EventHandler<bool> IsPlayingChanged
        {
            add => _timeControlImp.IsPlayingChanged += value;
            remove => _timeControlImp.IsPlayingChanged -= value;
        }

        public event EventHandler<DateTime> TimeChanged
        {
            add => _timeControlImp.TimeChanged += value;
            remove => _timeControlImp.TimeChanged -= value;
        }

        public event EventHandler<bool> HasValidStreamFormatChanged
        {
            add => _streamSelectorImp.HasValidStreamFormatChanged += value;
            remove => _streamSelectorImp.HasValidStreamFormatChanged -= value;
        }

        public event EventHandler<Guid> VideoSourceLoaded
        {
            add => _streamSelectorImp.VideoSourceLoaded += value;
            remove => _streamSelectorImp.VideoSourceLoaded -= value;
        }

        public event EventHandler AutomaticStreamSelectionUnavailable
        {
            add => _streamSelectorImp.AutomaticStreamSelectionUnavailable += value;
            remove => _streamSelectorImp.AutomaticStreamSelectionUnavailable -= value;
        }

        public event EventHandler<VideoMetadata?> CurrentStreamMetadataChanged
        {
            add => _streamSelectorImp.CurrentStreamMetadataChanged += value;
            remove => _streamSelectorImp.CurrentStreamMetadataChanged -= value;
        }

        public event EventHandler<VideoFeedStartSourceError> StartSourceExceptionThrown
        {
            add => _streamSelectorImp.StartSourceExceptionThrown += value;
            remove => _streamSelectorImp.StartSourceExceptionThrown -= value;
        }

        #endregion Events

        #region Implementation of IVideoFeed

        /// <summary>
        /// After Dispose the selector is null, so this returns Guid.Empty and MaxFrameRate returns
        /// 10.0.
        /// </summary>
        public Guid VideoSourceId => _streamSelectorImp?.VideoSourceId ?? Guid.Empty;

        public double MaxFrameRate => _streamSelectorImp?.MaxFrameRate ?? 10.0;

        /// <summary>
        /// Requires both the time control's capability and a valid stream format. After Dispose
        /// both CanPlayLive and CanPlayback are false.
        /// </summary>
        public bool CanPlayLive => (_timeControlImp?.CanPlayLive ?? false) && HasValidStreamFormat;

        public bool CanPlayback => (_timeControlImp?.CanPlayback ?? false) && HasValidStreamFormat;

        public DateTime Time => _timeControlImp?.Time ?? DateTime.UtcNow;

        public bool HasPlaybackError => _timeControlImp?.HasPlaybackError ?? false;

        /// <summary>
        /// After Dispose the feed reports that it is asleep, live and loading, and not playing.
        /// </summary>
        public bool IsAsleep => _timeControlImp?.IsAsleep ?? true;

        public bool IsLive => _timeControlImp?.IsLive ?? true;

        public bool IsPlaying => _timeControlImp?.IsPlaying ?? false;

        public bool IsLoading => _timeControlImp?.IsLoading ?? true;

        public IVideoStreamInfo StreamInfo => _streamInfoImp;

        public bool HasValidStreamFormat => _streamSelectorImp?.HasValidStreamFormat ?? true;

        /// <summary>
        /// The cast to a nullable type makes ?. and ?? possible, so a missing selector gives
        /// Automatic.
        /// </summary>
        public VideoStreamSelectionStrategy VideoStreamSelectionStrategy => (VideoStreamSelectionStrategy?)_streamSelectorImp?.VideoStreamSelectionStrategy ?? VideoStreamSelectionStrategy.Automatic;

        public VideoMetadata? CurrentStreamMetadata => _streamSelectorImp?.CurrentStreamMetadata;

        /// <summary>
        /// When there is no timeline implementation, each call returns a new empty list, so items
        /// added to it are not kept.
        /// </summary>
        public IList<ITimelineEventModel> TimelineEvents => _timelineEventsSourceImp?.TimelineEvents ?? new List<ITimelineEventModel>();

        /// <summary>
        /// Only the first behavior that is a T is switched on or off. If there is none, nothing
        /// happens.
        /// </summary>
        public void ActivateBehavior<T>(bool activate) where T : IBehavior
        {
            var behavior = _behaviors.FirstOrDefault(behavior => behavior is T);

            if (behavior != null)
            {
                behavior.IsActive = activate;
            }
        }

        /// <summary>
        /// A behavior that is already in the list, as found by Contains, is ignored, so AttachTo
        /// runs at most once while it stays attached.
        /// </summary>
        public void AddBehavior(IBehavior behavior)
        {
            if (_behaviors.Contains(behavior))
            {
                return;
            }

            _behaviors.Add(behavior);

            behavior.AttachTo(this);
        }

        /// <summary>
        /// Returns the first behavior that is a T, or default when there is none.
        /// </summary>
        public T GetBehavior<T>() where T : IBehavior
        {
            return (T)_behaviors.FirstOrDefault(behavior => behavior is T);
        }

        /// <summary>
        /// DetachFrom is called only if the behavior was actually in the list.
        /// </summary>
        public void RemoveBehavior(IBehavior behavior)
        {
            var removed = _behaviors.Remove(behavior);

            if (removed)
            {
                behavior.DetachFrom(this);
            }
        }

        public async Task HandlePTZCommand(PTZCommand ptzCommand)
        {
            await _ptzControllableImp?.HandlePTZCommand(ptzCommand);
        }

        public async Task GoToPreset(int number)
        {
            await _ptzControllableImp?.GoToPreset(number);
        }

        /// <summary>
        /// Returns null after Dispose.
        /// </summary>
        public IList<string> GetEventDetailsNear(DateTime time)
        {
            return _timelineEventsSourceImp?.GetEventDetailsNear(time);
        }

        public async Task SpecifyTimeRange(DateTime startTime, TimeSpan duration)
        {
            await _timelineEventsSourceImp?.SpecifyTimeRange(startTime, duration);
        }

        public async Task Pause()
        {
            await _timeControlImp?.Pause();
        }

        public async Task PlayLive()
        {
            await _timeControlImp?.PlayLive();
        }

        public async Task Resume()
        {
            await _timeControlImp?.Resume();
        }

        public async Task Seek(DateTime dateTime)
        {
            await _timeControlImp?.Seek(dateTime);
        }

        /// <summary>
        /// After Dispose, this call and the other synchronous setters below do nothing.
        /// </summary>
        public void SetInitialPlaybackState(VideoPlaybackState state)
        {
            _timeControlImp?.SetInitialPlaybackState(state);
        }

        public void SetPlayingCapabilities(bool canPlayLive, bool canPlayback)
        {
            _timeControlImp?.SetPlayingCapabilities(canPlayLive, canPlayback);
        }

        public void SetVideoSource(Guid videoSourceId)
        {
            _streamSelectorImp?.SetVideoSource(videoSourceId);
        }

        public async Task LoadVideoSourceAsync(CancellationToken? cancellationToken = null)
        {
            await _streamSelectorImp?.LoadVideoSourceAsync(cancellationToken);
        }

        public void SelectStreamBasedOn(VideoStreamSelectionStrategy? videoStreamSelectionStrategy = null,
                                        double?                       maxFrameRate                 = null)
        {
            _streamSelectorImp?.SelectStreamBasedOn(videoStreamSelectionStrategy, maxFrameRate);
        }

        /// <summary>
        /// Behaviors are detached and disposed first, while the implementations still exist. The
        /// shared synchronizer is disposed only after every implementation that uses it, and the
        /// cache last. A second call finds an empty list and null fields, so nothing is disposed
        /// twice.
        /// </summary>
        public void Dispose()
        {
            _behaviors?.ForEach(
                behavior =>
                {
                    behavior.DetachFrom(this);
                    behavior.Dispose();
                });

            _behaviors?.Clear();

            _ptzControllableImp?.Dispose();
            _ptzControllableImp = null;

            _timelineEventsSourceImp?.Dispose();
            _timelineEventsSourceImp = null;

            _timeControlImp?.Dispose();
            _timeControlImp = null;

            _streamImp?.Dispose();
            _streamImp = null;

            _streamInfoImp?.Dispose();
            _streamInfoImp = null;

            _streamSelectorImp?.Dispose();
            _streamSelectorImp = null;

            _taskSynchronizer?.Dispose();
            _taskSynchronizer = null;

            Cache?.Dispose();
            Cache = null;
        }

        #endregion Implementation of IVideoFeed

        #region Implementation of IVideoStream

        /// <summary>
        /// Resolved in the constructor, and disposed and set to null by Dispose.
        /// </summary>
        public ICache Cache { get; private set; }

        #endregion Implementation of IVideoStream

        #region Private

        /// <summary>
        /// Relies on InstanceResolver&lt;T&gt; converting implicitly to T to produce the instance.
        /// </summary>
        private T GetService<T>()
        {
            return new InstanceResolver<T>();
        }

        #endregion Private
    }
}
