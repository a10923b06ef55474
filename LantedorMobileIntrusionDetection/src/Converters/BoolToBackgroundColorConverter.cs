/*
 * Gives the "Accent" resource color for true, and "Transparent" for false, null or any value that
 * is not a bool.
 */
namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using System;
    using System.Globalization;
    using Lantedor.Mobile.Core.Converter;

    public class BoolToBackgroundColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isToggled && isToggled)
            {
                return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Accent"];
            }

            return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Transparent"];
        }
    }
}
