/*
 * Holds a start and an end time and compares by value against any IDateTimeRange with the same two
 * ends. The span is end minus start, which is negative when the end comes first.
 */
using System;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// A span of time; two ranges with the same ends are equal.
    /// </summary>
    public class DateTimeRange : IDateTimeRange
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan SpanBetweenBoundaries => EndTime - StartTime;

        public DateTimeRange()
        {
        }

        public DateTimeRange(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public override bool Equals(object obj)
        {
            return obj is IDateTimeRange other && StartTime == other.StartTime && EndTime == other.EndTime;
        }

        public override int GetHashCode()
        {
            // The XOR gives equal ranges equal hashes; a range whose two ends are the same hashes
            // to zero, and swapped ends collide.
            return StartTime.GetHashCode() ^ EndTime.GetHashCode();
        }
    }
}
