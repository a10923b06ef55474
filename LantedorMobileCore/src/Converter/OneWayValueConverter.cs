using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Converter
{
    /// <summary>
    /// Base of the converters that only convert from the source to the view.
    /// </summary>
    public abstract class OneWayValueConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} converts one way only.");
        }
    }
}
