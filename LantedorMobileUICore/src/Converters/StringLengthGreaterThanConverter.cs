/*
 * True only when the value is a string longer than the integer parsed from the parameter; "hello"
 * with "3" gives true.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class StringLengthGreaterThanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue && parameter!=null)
            {
                if(int.TryParse(parameter.ToString(), out var minLength))
                {
                    return stringValue.Length > minLength;
                }
            }
            // Null, non-string or unparsable input gives false.
            return false;
        }
    }
}
