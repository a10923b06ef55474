/*
 * Turns a height into a Thickness with only a negative bottom margin; for example 300 gives (0, 0,
 * 0, -300). The value must be a boxed double.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    internal sealed class ScreenHeightToMarginConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness(0, 0, 0, -(double)value);
        }
    }
}
