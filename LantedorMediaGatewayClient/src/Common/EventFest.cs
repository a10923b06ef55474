using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// Keeps every timeline event received for a stream, each once.
    /// </summary>
    public class EventFest
    {
        public List<ITimelineEvent> Events { get; } = new List<ITimelineEvent>();

        /// <summary>
        /// Turns a received update into timeline events, adds the new ones to the cache and
        /// returns the update's range with all of its events.
        /// </summary>
        public TimelineEventsUpdate Add(SignalREvent.TimelineContentUpdate content)
        {
            var range = new DateTimeRange(content.Coverage?.Start ?? DateTime.MinValue, content.Coverage?.End ?? DateTime.MinValue);
            var events = (content.Events ?? new List<SignalREvent.TimelineEvent>()).Select(CreateTimelineEvent).ToList();

            lock (Events)
            {
                foreach (ITimelineEvent timelineEvent in events)
                {
                    if (!Events.Any(e => e.GetType() == timelineEvent.GetType() && e.Equals(timelineEvent)))
                    {
                        Events.Add(timelineEvent);
                    }
                }
            }

            return new TimelineEventsUpdate(range, events);
        }

        private static ITimelineEvent CreateTimelineEvent(SignalREvent.TimelineEvent timelineEvent)
        {
            var range = new DateTimeRange(timelineEvent.EventTime, timelineEvent.EventTime + TimeSpan.FromSeconds(timelineEvent.Duration ?? 0));

            switch (timelineEvent.Kind)
            {
                case SignalREvent.TimelineEventKind.Bookmark:
                    return new BookmarkEvent(timelineEvent.EventTime, timelineEvent.Details);
                case SignalREvent.TimelineEventKind.Motion:
                    return new MotionEvent(range, (int)timelineEvent.Value);
                default:
                    return new SequenceEvent(range);
            }
        }
    }
}
