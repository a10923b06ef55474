/*
 * Maps each TimeRange to a short localized label, and maps labels back to TimeRange. Most labels
 * are read from ResourcesProvider at call time, so they follow the current language. The two year
 * ranges show the year number itself, taken from the current UTC date. ConvertBack rebuilds each
 * label the same way and compares them in a fixed order, so a round trip recovers the value while
 * the language and UTC year stay unchanged.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using Lantedor.Workspace.Data;
using System;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a Lantedor.Workspace.Data.TimeRange to a short string.
    /// </summary>
    /// <seealso cref="OneWayValueConverter" />
    public sealed class TimeRangeToStringConverter : ValueConverter<TimeRange, string>
    {
        /// <inheritdoc/>
        public override string Convert(TimeRange value)
        {
            switch (value)
            {
                case TimeRange.FilterSpecificTime:
                    return ResourcesProvider.GetString("STR_CUSTOM");
                case TimeRange.Precise14Days:
                    // The localized format string is filled with the day count, so the 14-day and
                    // 30-day labels differ only in that number.
                    return string.Format(ResourcesProvider.GetString("STR_LAST_X_DAYS"), 14);
                case TimeRange.Precise30Days:
                    return string.Format(ResourcesProvider.GetString("STR_LAST_X_DAYS"), 30);
                case TimeRange.PreciseHour:
                    return ResourcesProvider.GetString("STR_LAST_HOUR");
                case TimeRange.PreciseLastYear:
                    // For UTC year Y this yields Y - 1. Near the turn of the year, the UTC year
                    // can differ from the local year.
                    return (DateTime.UtcNow.Year - 1).ToString();
                case TimeRange.PreciseMonth:
                    return ResourcesProvider.GetString("STR_THIS_MONTH");
                case TimeRange.PreciseWeek:
                    return ResourcesProvider.GetString("STR_THIS_WEEK");
                case TimeRange.PreciseYear:
                    return DateTime.UtcNow.Year.ToString();
                case TimeRange.PreciseToday:
                    return ResourcesProvider.GetString("STR_TODAY");
                case TimeRange.PreciseYesterday:
                    return ResourcesProvider.GetString("STR_YESTERDAY");
                case TimeRange.Unspecified:
                    return ResourcesProvider.GetString("STR_UNSPECIFIED");
                // Any other value, such as an undefined integer cast to TimeRange, gives an empty
                // string.
                default:
                    return string.Empty;
            }
        }

        /// <inheritdoc/>
        public override TimeRange ConvertBack(string value)
        {
            // Null or empty input skips every comparison and returns Unspecified.
            if (!string.IsNullOrEmpty(value))
            {
                // Comparisons are ordinal and run top to bottom, so if two resources translate to
                // the same text, the earlier range wins.
                if (value == ResourcesProvider.GetString("STR_CUSTOM"))
                {
                    return TimeRange.FilterSpecificTime;
                }
                if (value == string.Format(ResourcesProvider.GetString("STR_LAST_X_DAYS"), 14))
                {
                    return TimeRange.Precise14Days;
                }
                if (value == string.Format(ResourcesProvider.GetString("STR_LAST_X_DAYS"), 30))
                {
                    return TimeRange.Precise30Days;
                }
                if (value == ResourcesProvider.GetString("STR_LAST_HOUR"))
                {
                    return TimeRange.PreciseHour;
                }
                // Year labels are compared against the current UTC year. A label produced as
                // PreciseYear before the year changes is read back as PreciseLastYear afterwards.
                if (value == (DateTime.UtcNow.Year - 1).ToString())
                {
                    return TimeRange.PreciseLastYear;
                }
                if (value == ResourcesProvider.GetString("STR_THIS_MONTH"))
                {
                    return TimeRange.PreciseMonth;
                }
                if (value == ResourcesProvider.GetString("STR_THIS_WEEK"))
                {
                    return TimeRange.PreciseWeek;
                }
                if (value == DateTime.UtcNow.Year.ToString())
                {
                    return TimeRange.PreciseYear;
                }
                if (value == ResourcesProvider.GetString("STR_TODAY"))
                {
                    return TimeRange.PreciseToday;
                }
                if (value == ResourcesProvider.GetString("STR_YESTERDAY"))
                {
                    return TimeRange.PreciseYesterday;
                }
                if (value == ResourcesProvider.GetString("STR_UNSPECIFIED"))
                {
                    return TimeRange.Unspecified;
                }
            }

            // Text that matches no label, such as a year two or more back, falls back to
            // Unspecified instead of failing.
            return TimeRange.Unspecified;
        }
    }
}
