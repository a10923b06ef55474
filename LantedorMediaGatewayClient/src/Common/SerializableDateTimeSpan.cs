using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// A span of time as it travels in a stream request.
    /// </summary>
    public class SerializableDateTimeSpan
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// Local times are turned into UTC; times of no kind are taken as UTC.
        /// </summary>
        internal void SanitizeUtcTime()
        {
            Start = ToUtc(Start);
            End = ToUtc(End);
        }

        private static DateTime ToUtc(DateTime time)
        {
            return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
        }

        public override string ToString()
        {
            return $"{Start:o} - {End:o}";
        }
    }
}
