/*
 * Combines several bound values into one boolean for a multi-binding, in one direction only.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    /// <summary>
    /// True when every bound value is true.
    /// </summary>
    public sealed class MultiBooleanAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool, including null, counts as false; an empty array gives
            // true and a null array gives false.
            return values != null && values.All(value => value is bool val && val);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
