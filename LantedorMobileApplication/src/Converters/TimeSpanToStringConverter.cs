/*
 * Formats a TimeSpan as day, hour, minute and second parts with resource unit words, or as the
 * immediately label when it is zero; input that is not a TimeSpan gives an empty string.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Text;
using Lantedor.Resources;
using System.Globalization;

namespace Lantedor.Mobile.Application.Converters
{
    public sealed class TimeSpanToStringConverter : OneWayValueConverter
    {

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimeSpan timespan )
            {
                if (timespan == TimeSpan.FromSeconds(0))
                {
                    return ResourcesProvider.GetString(ResourceTextID.STE_LABEL_IMMEDIATELY);
                }

                // Each part is empty when its component is zero, uses the singular word when it is
                // 1 and the plural word above 1; milliseconds are ignored.
                var days = timespan.Days == 0 ? string.Empty : timespan.Days.ToString() + " " + (timespan.Days > 1 ? ResourcesProvider.GetString(ResourceTextID.STR_DAYS) : ResourcesProvider.GetString(ResourceTextID.STR_DAY));
                var hours = timespan.Hours == 0 ? string.Empty : timespan.Hours.ToString() + " " + (timespan.Hours > 1 ? ResourcesProvider.GetString(ResourceTextID.STR_HOURS) : ResourcesProvider.GetString(ResourceTextID.STR_HOUR));
                var minutes = timespan.Minutes == 0 ? string.Empty : timespan.Minutes.ToString() + " " + (timespan.Minutes > 1 ? ResourcesProvider.GetString(ResourceTextID.STR_MINUTES) : ResourcesProvider.GetString(ResourceTextID.STR_MINUTE));
                var seconds = timespan.Seconds == 0 ? string.Empty : timespan.Seconds.ToString() + " " + (timespan.Seconds > 1 ? ResourcesProvider.GetString(ResourceTextID.STE_LABEL_SECONDS) : ResourcesProvider.GetString(ResourceTextID.STE_LABEL_SECOND));

                string[] result = { days, hours, minutes, seconds };
                // Empty parts still get separators: 1 h 5 s joins {"", "1 <hour>", "", "5
                // <seconds>"} into " 1 <hour>  5 <seconds>", and 500 ms alone gives three spaces.
                return string.Join(" ", result);
            }

            return string.Empty;
        }
    }
}
