/*
 * Acts as a single timeline events source over the video feeds of the current page. Each feed's
 * TimelineEventsReceived event, and each page change, triggers a debouncer whose action rebuilds
 * the combined list. In that list, non-motion events are copied as they are, while motion events
 * from all feeds are merged into segments that do not overlap. The result is published through
 * this class's own TimelineEventsReceived. Range requests and detail lookups are fanned out to
 * every current feed.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Video.Data.TimelineEvents;
using Lantedor.Mobile.Video.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.MultiVideoFeedBehaviors
{
    public class MultiVideoFeedTimelineEventsSourceBehavior : MultiVideoFeedBehaviorBase, ITimelineEventsSource
    {
        private IList<ITimelineEventModel> _timelineEvents = new List<ITimelineEventModel>();
        private Debouncer _timelineEventsMergeDebouncer;

        /// <summary>
        /// Returns a copy, so changes to the returned list do not reach the stored one.
        /// </summary>
        public IList<ITimelineEventModel> TimelineEvents => _timelineEvents.ToList();

        public event EventHandler<IList<ITimelineEventModel>> TimelineEventsReceived;

        public MultiVideoFeedTimelineEventsSourceBehavior()
        {
            // MergeTimelineEvents is reached only through this debouncer; every path below calls
            // Trigger rather than merging directly.
            _timelineEventsMergeDebouncer = new Debouncer(false, MergeTimelineEvents, 50, 200);
        }

        private void MergeTimelineEvents()
        {
            var timelineEvents = new List<ITimelineEventModel>();
            IList<MotionEventModel> motionEvent = new List<MotionEventModel>();
            CurrentVideoFeeds?.ForEach(videoFeed =>
            {
                // The running motion list starts empty, so the first feed's motion events are
                // taken unchanged, and each later feed is merged into the result so far. The
                // merged motion events are placed after all other events.
                timelineEvents.AddRange(videoFeed.TimelineEvents.Where(timeEvent => timeEvent is not MotionEventModel));
                motionEvent = MergeMotionEvents(motionEvent, videoFeed.TimelineEvents.Where(timeEvent => timeEvent is MotionEventModel).Cast<MotionEventModel>().ToList());
            });
            timelineEvents.AddRange(motionEvent);

            _timelineEvents = timelineEvents?.ToList();

            // Subscribers receive the stored list itself, not a copy.
            TimelineEventsReceived?.Invoke(this, _timelineEvents);
        }

        public IList<string> GetEventDetailsNear(DateTime time)
        {
            if (CurrentVideoFeeds == null)
                return new List<string>();

            var result = new List<string>();

            foreach (var vf in CurrentVideoFeeds)
            {
                result.AddRange(vf.GetEventDetailsNear(time));
            };

            // Several feeds can report the same detail text, so duplicates are dropped.
            return result.Distinct().ToList();
        }

        public async Task SpecifyTimeRange(DateTime startTime, TimeSpan duration)
        {
            // All feed requests start together; Task.WhenAll waits for all of them, and a failure
            // is only logged.
            var specifyRangeTasks = CurrentVideoFeeds.Select(videoFeed => videoFeed.SpecifyTimeRange(startTime, duration)).ToList();

            try
            {
                await Task.WhenAll(specifyRangeTasks);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while specifying time ranges", exc, methodName: nameof(SpecifyTimeRange));
            }
        }

        protected override void SubscribeToVideoFeed(IVideoFeed videoFeed)
        {
            base.SubscribeToVideoFeed(videoFeed);
            // Every feed the base class subscribes also triggers the debouncer; the removal below
            // keeps the two paired.
            videoFeed.TimelineEventsReceived += OnTimelineEventsReceived;
        }

        protected override void UnsubscribeFromVideoFeed(IVideoFeed videoFeed)
        {
            base.UnsubscribeFromVideoFeed(videoFeed);
            videoFeed.TimelineEventsReceived -= OnTimelineEventsReceived;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timelineEventsMergeDebouncer?.Cancel();
                _timelineEventsMergeDebouncer?.Dispose();
                _timelineEventsMergeDebouncer = null;

                _timelineEvents.Clear();
                _timelineEvents = null;
            }

            base.Dispose(disposing);
        }

        private void OnTimelineEventsReceived(object sender, IList<ITimelineEventModel> events)
        {
            // Events arrive in clusters. By using a debouncer, it will wait for the events to finishing
            // arriving before regenerating the full event list
            _timelineEventsMergeDebouncer.Trigger();
        }

        protected override Task OnCurrentPageChanged(int previousPage)
        {
            // recalculate events when swiping pages
            _timelineEventsMergeDebouncer.Trigger();

            // Current page begins slightly after the list of videofeeds have been updated, so Trigger is called again after the currentpage has updated
            // if the list was set due to paging instead.
            return base.OnCurrentPageChanged(previousPage);
        }

        protected override void OnSetVideoFeedPages()
        {
            base.OnSetVideoFeedPages();
        }

        /// <summary>
        /// Merges two motion lists into segments that do not overlap, taking the higher Value where
        /// two events overlap. If either list is null or empty, the other is returned as it is,
        /// without sorting or splitting.
        /// </summary>
        private IList<MotionEventModel> MergeMotionEvents(IList<MotionEventModel> originalEvents, IList<MotionEventModel> newEvents)
        {
            if (originalEvents == null || originalEvents.Count == 0)
                return newEvents;

            if (newEvents == null || newEvents.Count == 0)
                return originalEvents;

            var combinedEvents = new List<MotionEventModel>();
            combinedEvents.AddRange(originalEvents);
            combinedEvents.AddRange(newEvents);
            var sortedEvent = combinedEvents.OrderBy(motionEvent => motionEvent.StartTime).ToList();

            var mergedEvents = new List<MotionEventModel>();
            var currentMotion = sortedEvent.First();
            var index = 1;
            MotionEventModel previousMotion = null;

            // The loop runs one step past the end, where ElementAtOrDefault returns null and
            // flushes the last current event. Example: A from 0 s to 10 s with value 2 and B from
            // 4 s to 6 s with value 5 give 0–4 (2), 4–6 (5), then 6–10 (2).
            while (index <= sortedEvent.Count)
            {
                var motionEvent = sortedEvent.ElementAtOrDefault(index);
                // Once an overlap has been emitted, the rest of the current event starts at
                // previousMotion's end, so the overlapped part is not emitted twice.
                var startTime = previousMotion != null && currentMotion.StartTime <= previousMotion?.EndTime ? previousMotion.EndTime : currentMotion.StartTime;

                // Fill out missing events
                if (motionEvent == null || motionEvent.StartTime >= currentMotion.EndTime)
                {
                    // The next event does not overlap, so the remainder of the current event is
                    // emitted and currentMotion moves on to the next event, or to null at the end.
                    mergedEvents.Add(new MotionEventModel(startTime, currentMotion.EndTime - startTime, currentMotion.Value));
                    previousMotion = null;
                    currentMotion = motionEvent;
                    index++;
                }
                else
                {
                    // The part of the current event before the next event starts keeps the current
                    // value.
                    mergedEvents.Add(new MotionEventModel(startTime, motionEvent.StartTime - startTime, currentMotion.Value));

                    // Comlete motion overlap
                    if (motionEvent.StartTime >= currentMotion.StartTime && motionEvent.EndTime <= currentMotion.EndTime)
                    {
                        var highestValue = Math.Max(motionEvent.Value, currentMotion.Value);
                        mergedEvents.Add(new MotionEventModel(motionEvent.StartTime, motionEvent.Duration, highestValue));
                        previousMotion = motionEvent;
                        index++;
                    }
                    // Partial motion overlap
                    else if (motionEvent.StartTime >= currentMotion.StartTime
                        && motionEvent.StartTime < currentMotion.EndTime
                        && motionEvent.EndTime > currentMotion.EndTime)
                    {
                        // Example: A from 0 s to 10 s with value 2 and B from 6 s to 14 s with
                        // value 5 give 0–6 (2), then 6–10 (5). B becomes current with A as
                        // previous, so B's remainder starts at 10 s and 10–14 (5) follows.
                        var highestValue = Math.Max(motionEvent.Value, currentMotion.Value);
                        mergedEvents.Add(new MotionEventModel(motionEvent.StartTime, currentMotion.EndTime - motionEvent.StartTime, highestValue));
                        previousMotion = currentMotion;
                        currentMotion = motionEvent;
                        index++;
                    }
                }
            }

            return mergedEvents;
        }
    }
}
