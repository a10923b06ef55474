/*
 * Shows the time arrow for any string label except the localized "LIVE" text. Null and non-string
 * values hide it.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;

namespace Lantedor.Mobile.Video.Converters
{
    public class TimeArrowVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            if (value is string label)
            {
                // do not show when displaying "LIVE" label
                return label != ResourcesProvider.GetString("STR_LIVE");
            }

            return false;
        }
    }
}
