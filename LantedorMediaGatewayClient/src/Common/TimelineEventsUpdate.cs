/*
 * Immutable pairing of a covered time range with the timeline events found in it; the list is held
 * by reference, so its contents can still change.
 */
using System;
using System.Collections.Generic;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    public class TimelineEventsUpdate
    {
        public IDateTimeRange Range { get; }
        public List<ITimelineEvent> Events { get; }

        public TimelineEventsUpdate(IDateTimeRange range, List<ITimelineEvent> events)
        {
            Range = range;
            Events = events;
        }
    }
}
