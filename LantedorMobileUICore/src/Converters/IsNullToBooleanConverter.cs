using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.UI.Core.Converters
{
    /// <summary>
    /// True for a null value; inverted, true for any other value.
    /// </summary>
    public sealed class IsNullToBooleanConverter : OneWayValueConverter
    {
        public bool IsInverted { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null) != IsInverted;
        }
    }
}
