using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.UI.Core.Converters
{
    /// <summary>
    /// True for a string that is neither null nor empty.
    /// </summary>
    public sealed class IsStringNotEmptyToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }
    }
}
