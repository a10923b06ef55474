/*
 * Compares two date-time ranges. They count as similar when the two starts and the two ends each
 * differ by no more than the tolerance.
 */
using Lantedor.Media.Gateway.Client.Interfaces;
using System;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class DateTimeRangeExtensions
    {
        public static bool IsSimilar(this IDateTimeRange dateTimeRange, IDateTimeRange other, TimeSpan tolerance)
        {
            // A null other range is never similar.
            if (other == null)
            {
                return false;
            }
            return (dateTimeRange.StartTime - other.StartTime).Duration() <= tolerance
                    && (dateTimeRange.EndTime - other.EndTime).Duration() <= tolerance;
        }
    }
}
