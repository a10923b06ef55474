/*
 * Converts a bound Icon into an image source for bindings; any value that is not an Icon,
 * including null, yields null.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.MissionControl.Models;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Converters
{
    public class IconToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as Icon)?.ToImageSource();

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
