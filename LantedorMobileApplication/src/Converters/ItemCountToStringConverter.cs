/*
 * Caps a displayed count, so an int above the limit shows as the limit followed by a plus sign.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.Application.Converters
{
    public class ItemCountToStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The limit is 99 unless an int parameter is given; 150 gives "99+", 99 gives "99",
            // and a non-int value gives an empty string.
            int max = 99;
            var result = string.Empty;
            if (parameter is int)
            {
                max = (int)parameter;
            }

            if (value is int)
                result = (int)value > max ? $"{max}+" : value.ToString();

            return result;
        }
    }
}
