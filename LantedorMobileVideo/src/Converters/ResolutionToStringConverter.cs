/*
 * One-way display converter that shows a Resolution through its own ToString. Anything else,
 * including null, gives null.
 */
using System;
using System.Globalization;
using Lantedor.Media.Gateway.Client.Common;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public sealed class ResolutionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Resolution resolution)
            {
                return resolution.ToString();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so this converter only suits one-way bindings.
            throw new NotSupportedException();
        }
    }
}
