/*
 * Compares the bound enum value with the converter parameter, such as a LocationChoice.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.MissionControl.Enums;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Converters
{
    public class LocationChoiceToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both must be enums of the same type with equal values; a non-enum or null on either
            // side gives false.
            return parameter is Enum val && value is Enum locationChoice && locationChoice.Equals(val);
        }
    }
}
