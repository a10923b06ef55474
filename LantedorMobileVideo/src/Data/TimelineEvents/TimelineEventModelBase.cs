/*
 * Shared base for timeline event models. It fixes the start time, duration and end time at
 * construction, either from an ITimelineEvent range or from an explicit start and duration. It
 * orders events by start time and then end time. Equality and hashing use start, duration and
 * details, so derived types must set Details before the model is compared or hashed.
 */
using System;
using Xamarin.Forms;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Mobile.Video.Data.TimelineEvents
{
    public abstract class TimelineEventModelBase : ITimelineEventModel
    {
        /// <summary>
        /// Each derived type supplies its own value.
        /// </summary>
        public abstract int DisplayPriority { get; }

        /// <summary>
        /// Derived types may override this, and white is used otherwise.
        /// </summary>
        public virtual Color Color => Color.White;

        public string Details { get; protected set; }
        public TimeSpan Duration { get; }
        public DateTime EndTime { get; protected set; }
        public DateTime EventTime { get; }

        public DateTime StartTime { get; protected set; }

        /// <summary>
        /// EndTime comes from the range itself only when the span is zero. Otherwise it is
        /// recomputed as start plus span. EventTime is set only by this constructor, so models
        /// built from start and duration keep the default DateTime.
        /// </summary>
        protected TimelineEventModelBase(ITimelineEvent timelineEvent)
        {
            var range = timelineEvent.Range;
            StartTime = range.StartTime;
            Duration = range.SpanBetweenBoundaries;
            EndTime = Duration == default(TimeSpan) ? range.EndTime : StartTime + Duration;
            EventTime = timelineEvent.EventTime;
        }

        /// <summary>
        /// With a zero duration, EndTime equals StartTime.
        /// </summary>
        protected TimelineEventModelBase(DateTime startTime, TimeSpan duration)
        {
            StartTime = startTime;
            Duration = duration;
            EndTime = StartTime + Duration;
        }

        /// <summary>
        /// Orders by StartTime, with EndTime breaking ties, so events with the same start sort
        /// shorter first. A null argument sorts before this one.
        /// </summary>
        public int CompareTo(ITimelineEventModel otherTimelineEvent)
        {
            if (otherTimelineEvent == null)
                return 1;

            int startDateComparison = StartTime.CompareTo(otherTimelineEvent.StartTime);
            if (startDateComparison != 0)
                return startDateComparison;

            return EndTime.CompareTo(otherTimelineEvent.EndTime);
        }

        /// <summary>
        /// Compares only StartTime, Duration and Details. EndTime, EventTime, Color and
        /// DisplayPriority are ignored, so two models that differ only in those count as equal.
        /// </summary>
        public virtual bool Equals(ITimelineEventModel otherModel)
        {
            if (otherModel == null)
                return false;

            if (!StartTime.Equals(otherModel.StartTime))
                return false;

            if (!Duration.Equals(otherModel.Duration))
                return false;

            // Two null Details count as equal. Null against non-null, or two different strings,
            // make the models unequal.
            if ((Details == null && otherModel.Details != null) ||
                (Details != null && (otherModel.Details == null || Details != otherModel.Details)))
                return false;

            return true;
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, so equal models get equal hashes. A
        /// null Details contributes 0 to the XOR.
        /// </summary>
        public override int GetHashCode()
        {
            int startDateHash = StartTime.GetHashCode();
            int durationHash = Duration.GetHashCode();
            int detailsHash = Details == null ? 0 : Details.GetHashCode();

            return startDateHash ^ durationHash ^ detailsHash;
        }
    }
}
