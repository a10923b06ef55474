/*
 * Base class for timeline events whose start time and duration both come from one date-time range.
 * Equality and hash code depend only on Range, so two events of different kinds that cover the
 * same range are equal.
 */
using System;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    public abstract class TimelineEvent : ITimelineEvent
    {
        public SignalREvent.TimelineEventKind TimelineEventKind { get; }

        public DateTime EventTime => Range.StartTime;
        public TimeSpan Duration => Range.SpanBetweenBoundaries;
        public IDateTimeRange Range { get; protected set; }

        protected TimelineEvent(IDateTimeRange range, SignalREvent.TimelineEventKind kind)
        {
            Range = range;
            TimelineEventKind = kind;
        }

        protected bool Equals(ITimelineEvent other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Equals(Range, other.Range);
        }
        /// <summary>
        /// A null argument returns false through the typed overload; any other argument is cast to
        /// ITimelineEvent and compared by Range.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals((ITimelineEvent)obj);
        }

        public override int GetHashCode()
        {
            // A null Range hashes to 0, which matches Equals, because object.Equals treats two
            // null ranges as equal.
            return Range != null ? Range.GetHashCode() : 0;
        }
    }
}
