/*
 * Picks the Micro named label font size for strings longer than the integer parsed from the
 * parameter, and DefaultFontSize otherwise.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class StringLengthGreaterThanToFontSizeConverter : OneWayValueConverter
    {
        public int DefaultFontSize { get; set; } = 14;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue && parameter!=null)
            {
                if (int.TryParse(parameter.ToString(), out var minLength))
                {
                    // The two branches return different boxed types: a double for the named size
                    // and an int for the default.
                    return stringValue.Length > minLength ? Device.GetNamedSize(NamedSize.Micro, typeof(Label)) : DefaultFontSize;
                }
            }
            return DefaultFontSize;
        }
    }
}
