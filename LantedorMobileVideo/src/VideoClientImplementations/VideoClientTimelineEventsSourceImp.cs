using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Video.Data.TimelineEvents;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    internal class VideoClientTimelineEventsSourceImp : VideoClientImpBase, IVideoClientTimelineEventsSourceImp
    {
        private readonly SortedList<double, IList<ITimelineEventModel>> _sortedEvents = new SortedList<double, IList<ITimelineEventModel>>();

        #region Query min precision

        /// <summary>
        /// The query extra span factor is used to ensure previous and next motion events are returned by server if relevant to the current timeline range.
        /// (A motion event can span over two time ranges)
        /// </summary>
        private const double QueryExtraSpanFactor = 1;

        /// <summary>
        /// If the end time of the queried time range goes over <see cref="EndTimeQueryThresholdFactor"/> of the timeline end time, it will trigger a new query.
        /// </summary>
        private const double EndTimeQueryThresholdFactor = 0.2;

        /// <summary>
        /// Minimum event precision. The minimum amount of time back and forth of timeline range.
        /// </summary>
        private const int QueryMinEventPrecision = 30;

        private const int QueryMaxresults = 1000;

        #endregion

        #region Members

        private readonly IList<SequenceEventModel> _sequenceEvents = new List<SequenceEventModel>();
        private readonly IList<BookmarkEventModel> _bookmarkEvents = new List<BookmarkEventModel>();
        private IList<MotionEventModel> _motionEvents = new List<MotionEventModel>();
        private IList<ITimelineEventModel> _timelineEvents = new List<ITimelineEventModel>();

        private IDateTimeRange _adjustedTimelineRange;
        private IDateTimeRange _timelineRange;

        /// <summary>
        /// Returns a copy, so callers cannot change the list held here and later batches do not
        /// change what they hold.
        /// </summary>
        public IList<ITimelineEventModel> TimelineEvents =>
            _timelineEvents.ToList();

        #endregion

        public event EventHandler<IList<ITimelineEventModel>> TimelineEventsReceived;

        /// <summary>
        /// Initializes new instance of <see cref="VideoClientTimelineEventsSourceImp"/>
        /// </summary>
        public VideoClientTimelineEventsSourceImp(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Gets the event details near the responding dateTime.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public IList<string> GetEventDetailsNear(DateTime dateTime)
        {
            // Keep a set of events possibly near our wanted dateTime
            var events = new List<ITimelineEventModel>();

            // Only AddBookmarkEvents fills _sortedEvents, so details come from bookmarks. Their
            // keys are whole minutes of the event time, so a minute on each side is also read
            // before the exact filter below.
            double totalMinutes = GetTotalMinutes(dateTime);

            // Try to get all events from previous minute
            // Note that the dictionary contains event start time in minutes precision and we want all returned events from the query
            // in the day ticks range. So query a little more and we'll filter smaller details after
            if (_sortedEvents.TryGetValue(totalMinutes - 1, out var previousEvents))
            {
                events.AddRange(previousEvents);
            }

            // Try to get all events from current minute
            if (_sortedEvents.TryGetValue(totalMinutes, out var currentEvents))
            {
                events.AddRange(currentEvents);
            }

            // Try to get all events from next minute
            if (_sortedEvents.TryGetValue(totalMinutes + 1, out var nextEvents))
            {
                events.AddRange(nextEvents);
            }

            var filteredList = new List<ITimelineEventModel>();

            // Filter so we only keep events with have witdh the dateTime
            foreach (var currentEvent in events)
            {
                // Both bounds are inclusive, so an event that ends exactly at dateTime is kept.
                if (dateTime >= currentEvent.StartTime &&
                    dateTime <= currentEvent.EndTime)
                {
                    filteredList.Add(currentEvent);
                }
            }

            var details = new List<string>();

            // Details are returned in event time order. Empty details are dropped, so the list can
            // be empty even when events match.
            foreach (var dateTimeEvent in filteredList.OrderBy(x => x.EventTime))
            {
                if (!string.IsNullOrEmpty(dateTimeEvent.Details))
                {
                    details.Add(dateTimeEvent.Details);
                }
            }

            return details;
        }

        #region ITimelineEventsProvider implementation

        /// <summary>
        /// Specifies the time range between start time and start time + duration for which events are requested
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="duration"></param>
        public async Task SpecifyTimeRange(DateTime startTime, TimeSpan duration)
        {
            await ExecuteVideoClientTaskAsync(() => InternalSpecifyTimeRange(startTime, duration));
        }

        #endregion

        #region IVideoClientImp implementation

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                ClearEvents();
            }

            base.Dispose(isDisposing);
        }

        protected override void SubscribeToVideoClient(IVideoClient videoClient)
        {
            base.SubscribeToVideoClient(videoClient);
            videoClient.TimelineDataChanged += OnVideoEventsChanged;
        }

        protected override void UnsubscribeFromVideoClient(IVideoClient videoClient)
        {
            base.UnsubscribeFromVideoClient(videoClient);

            videoClient.TimelineDataChanged -= OnVideoEventsChanged;
            // Clearing both ranges makes the next SpecifyTimeRange query again for a newly
            // attached video client.
            _timelineRange = null;
            _adjustedTimelineRange = null;

            ClearEvents();
        }

        #endregion

        #region Private members
        private void AddBookmarkEvents(List<IBookmarkEvent> bookmarkEvents)
        {
            // Bookmarks are replaced on each batch, but _sortedEvents keeps earlier entries until
            // ClearEvents runs.
            _bookmarkEvents.Clear();

            foreach (var bookmark in bookmarkEvents)
            {
                var eventModel = new BookmarkEventModel(bookmark);

                if (!_bookmarkEvents.Contains(eventModel))
                {
                    _bookmarkEvents.Add(eventModel);
                }

                // Sorted events
                var totalMinutes = GetTotalMinutes(bookmark.EventTime);
                // Creates the minute bucket on first use, so each key holds every bookmark from
                // that minute.
                if (!_sortedEvents.TryGetValue(totalMinutes, out var eventsAtEventTime))
                {
                    eventsAtEventTime = new List<ITimelineEventModel>();
                    _sortedEvents.Add(totalMinutes, eventsAtEventTime);
                }
                if (eventsAtEventTime?.Contains(eventModel) == false)
                {
                    eventsAtEventTime.Add(eventModel);
                }
            }
        }

        private void AddMotionEvents(List<IMotionEvent> motionEvents)
        {
            // Motion items are rebuilt from scratch on each batch, replacing the previous list.
            _motionEvents = RetrieveMotionEventItems(motionEvents, _sequenceEvents?.ToList());
        }

        private void AddSequenceEvents(List<ISequenceEvent> sequenceEvents)
        {
            _sequenceEvents.Clear();

            foreach (var sequence in sequenceEvents)
            {
                var eventModel = new SequenceEventModel(sequence);

                if (!_sequenceEvents.Contains(eventModel))
                {
                    _sequenceEvents.Add(eventModel);
                }
            }
        }

        /// <summary>
        /// Widens the range by QueryExtraSpanFactor on each side. With the factor at 1, one hour
        /// starting 10:00 gives an extra span of one hour, so the query runs from 09:00 to 12:00.
        /// </summary>
        private IDateTimeRange AdjustTimeRangeForExtraSpan(DateTime startTime, TimeSpan duration)
        {
            TimeSpan extraSpan = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * QueryExtraSpanFactor);

            var adjustedStartTime = startTime - extraSpan;

            // Covers the extra span before, the duration and the extra span after
            var adjustedDuration = duration.TotalMilliseconds * 3;

            return new DateTimeRange
            {
                StartTime = adjustedStartTime,
                EndTime = adjustedStartTime + TimeSpan.FromMilliseconds(adjustedDuration)
            };
        }

        private void ClearEvents()
        {
            _sortedEvents.Clear();
            _sequenceEvents.Clear();
            _bookmarkEvents.Clear();
            _motionEvents.Clear();
        }

        private int EvaluateEventPrecision(TimeSpan queryRange)
        {
            return EvaluatePrecision(queryRange, QueryMinEventPrecision);
        }

        /// <summary>
        /// Keeps one query range at about QueryMaxresults motion items at most. For 24 hours, 86400
        /// s / 1000 = 86 s. For one hour, 3600 / 1000 = 3, so the minimum of 30 s is used.
        /// </summary>
        private int EvaluatePrecision(TimeSpan queryRange, int minPrecision)
        {
            return Math.Max(minPrecision, (int)(queryRange.TotalSeconds / QueryMaxresults));
        }

        /// <summary>
        /// Integer division of ticks gives whole minutes, so every time inside the same minute maps
        /// to the same key. The value is returned as a double because it is a key of _sortedEvents.
        /// </summary>
        private double GetTotalMinutes(DateTime dt)
        {
            // Computes current number of minutes since DateTime.MinValue.
            return dt.Ticks / TimeSpan.TicksPerMinute;
        }

        private bool IsQueryNeeded(DateTime startTime, TimeSpan duration, IDateTimeRange newDateTimeRange)
        {
            // Condition that the newDateTimeRange is partly in current DateTimeRange or it's already included in it and not equal.
            if (_adjustedTimelineRange != null
                && _adjustedTimelineRange.IsSimilar(newDateTimeRange, TimeSpan.FromMilliseconds(500)))
            {
                return false;
            }

            // With no previous query, such as after unsubscribing, a query is always needed.
            if (_adjustedTimelineRange == null)
            {
                return true;
            }

            DateTime rangeStart = startTime;
            DateTime rangeEnd = startTime + duration;

            // Saves the start and end of the current server timeline range
            DateTime timelineStart = _adjustedTimelineRange.StartTime;
            DateTime timelineEnd = _adjustedTimelineRange.EndTime;

            if (timelineStart == DateTime.MinValue || timelineEnd == DateTime.MinValue)
            {
                return true;
            }

            // new startTime & endTime range 
            if (timelineStart >= rangeStart || timelineEnd <= rangeEnd)
            {
                return true;
            }

            // Dividing by 3 undoes the widening from AdjustTimeRangeForExtraSpan, giving back the
            // visible duration. For an adjusted range of 09:00 to 12:00 that is one hour, so the
            // threshold is 0.2 of it, 12 minutes.
            double targetRangeSpan = _adjustedTimelineRange.SpanBetweenBoundaries.TotalMilliseconds / 3;

            var delta = rangeEnd - timelineEnd;

            // (Special case) If end time query is too close to the timeline end 
            if (delta.TotalMilliseconds > targetRangeSpan * EndTimeQueryThresholdFactor)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Translates motion events into motion event items.
        /// A motion event item has a start time and a duration.
        /// It covers the same span as a motion event, capped to the evaluated event precision.
        /// Motion event items are being split at sequence start and end.
        ///</summary>
        private IList<MotionEventModel> RetrieveMotionEventItems(IList<IMotionEvent> motionEvents, List<SequenceEventModel> sequenceEvents)
        {
            // Reads _timelineRange, so InternalSpecifyTimeRange must set it before any events
            // reach this method.
            TimeSpan maxMotionTimeSpan = new TimeSpan(0, 0, EvaluateEventPrecision(_timelineRange.SpanBetweenBoundaries));

            List<MotionEventModel> resultList = new List<MotionEventModel>();
            int motionIndex = 0;

            // Make sure the events are sorted
            motionEvents = motionEvents.OrderBy(motion => motion.EventTime).ToList();

            foreach (var motionEvent in motionEvents)
            {
                TimeSpan duration = TimeSpan.Zero;

                if (motionIndex < motionEvents.Count - 1)
                {
                    var nextMotionEvent = motionEvents[++motionIndex];
                    if (nextMotionEvent != null)
                    {
                        duration = nextMotionEvent.EventTime - motionEvent.EventTime;
                    }
                }
                else
                {
                    // Last motion event
                    duration = maxMotionTimeSpan;
                }

                // Motion are capped to the max motion span
                duration = duration > maxMotionTimeSpan ? maxMotionTimeSpan : duration;

                // Split motion on sequence boundaries

                var sequenceStart = sequenceEvents?.Find(seq => seq.StartTime <= motionEvent.EventTime && seq.StartTime + seq.Duration > motionEvent.EventTime);

                // Looks up the sequence that holds the end of the motion. The end is exclusive at
                // the sequence end, like the start lookup.
                var sequenceEnd = sequenceEvents?.Find(seq => seq.StartTime <= motionEvent.EventTime + duration && seq.StartTime + seq.Duration > motionEvent.EventTime + duration);

                // Kept whole only when start and end fall in the same sequence. A motion with
                // neither end inside a sequence adds no item.
                if (sequenceStart == sequenceEnd && sequenceStart != null && sequenceEnd != null)
                {
                    resultList.Add(new MotionEventModel(motionEvent.EventTime, duration, motionEvent.Value));
                }
                else
                {
                    // The motion starts inside a sequence, so it is cut at that sequence's end and
                    // still capped.
                    if (sequenceStart != null)
                    {
                        // Remove the top part outside the sequence
                        duration = sequenceStart.StartTime + sequenceStart.Duration - motionEvent.EventTime;
                        var durationToUse = duration < maxMotionTimeSpan ? duration : maxMotionTimeSpan;

                        resultList.Add(new MotionEventModel(motionEvent.EventTime, durationToUse, motionEvent.Value));
                    }
                    else if (sequenceEnd != null)
                    {
                        // Remove the bottom part outside the sequence
                        duration = motionEvent.EventTime + duration - sequenceEnd.StartTime;
                        var durationToUse = duration < maxMotionTimeSpan ? duration : maxMotionTimeSpan;

                        // The motion ends inside a sequence but starts outside it, so the item
                        // starts at that sequence's start instead of the motion time.
                        resultList.Add(new MotionEventModel(sequenceEnd.StartTime, durationToUse, motionEvent.Value));
                    }
                }
            }

            return resultList;
        }

        private async Task InternalSpecifyTimeRange(DateTime startTime, TimeSpan duration)
        {
            // Before the client has a current time, no range is stored and nothing is queried.
            if (VideoClient == null || VideoClient.CurrentTime == default(DateTime))
            {
                return;
            }

            // Set on every call, even when no query follows, so motion capping follows the
            // currently visible span.
            _timelineRange = new DateTimeRange(startTime, startTime + duration);

            IDateTimeRange adjustedDateTimeForQuery = AdjustTimeRangeForExtraSpan(startTime, duration);

            if (IsQueryNeeded(startTime, duration, adjustedDateTimeForQuery))
            {
                // Stored before the request so that calls arriving while it runs compare against
                // the new range.
                _adjustedTimelineRange = adjustedDateTimeForQuery;

                Application.Current.Trace("Performance", $"Player timeline range set for camera {VideoClient.CameraId}",
                    $"From {_adjustedTimelineRange.StartTime} to {_adjustedTimelineRange.EndTime}{Environment.NewLine}" +
                    $"Span between boundaries: {_adjustedTimelineRange.SpanBetweenBoundaries}", this);

                // A failed request is only logged. Cached events are still shown below.
                try
                {
                    // Queries the server for the current adjusted timeline range
                    await VideoClient.SetTimelineRangeAsync(_adjustedTimelineRange);
                }
                catch (Exception exc)
                {
                    Application.Current.Trace("Warning", "Exception while specifying time range", exc);
                }

                // Events can be asynchronously called as in FT0026683. So the UI will have something to display immediatly without waiting for request
                // to respond
                var cachedEvents = VideoClient.GetTimelineEventsFromCache(adjustedDateTimeForQuery) ??
                                   new List<ITimelineEvent>();
                // Empty cache results raise nothing, so earlier events stay displayed until the
                // server answers.
                if (cachedEvents?.Count > 0)
                {
                    OnEventsReceived(cachedEvents);
                }
            }
        }

        private void OnEventsReceived(IList<ITimelineEvent> events)
        {
            var list = events?.ToList();
            // Sequences must be added before motion, because AddMotionEvents splits motion on the
            // current _sequenceEvents.
            AddSequenceEvents(list?.Where(timeEvent => timeEvent is ISequenceEvent).Cast<ISequenceEvent>().ToList());
            AddMotionEvents(list?.Where(timeEvent => timeEvent is IMotionEvent).Cast<IMotionEvent>().ToList());
            AddBookmarkEvents(list?.Where(timeEvent => timeEvent is IBookmarkEvent).Cast<IBookmarkEvent>().ToList());

            var allAddedEvents = new List<ITimelineEventModel>();
            allAddedEvents.AddRange(_sequenceEvents);
            allAddedEvents.AddRange(_motionEvents);
            allAddedEvents.AddRange(_bookmarkEvents);

            // Distinct relies on the models' equality, as do the Contains checks in the Add
            // methods, to drop duplicates that arrive in the same batch.
            _timelineEvents = allAddedEvents?.Distinct().ToList();

            TimelineEventsReceived?.Invoke(this, _timelineEvents);
        }

        private void OnVideoEventsChanged(object sender, TimelineUpdateEventArgs timelineArgs)
        {
            OnEventsReceived(timelineArgs?.Events);
        }
        #endregion
    }
}
