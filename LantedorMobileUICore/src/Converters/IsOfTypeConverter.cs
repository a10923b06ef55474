/*
 * Reports whether the value's exact runtime type equals the Type passed as parameter, so a
 * subclass does not match; null never matches, and IsInverted flips the answer.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class IsOfTypeConverter : OneWayValueConverter
    {
        public bool IsInverted { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;

            if (value != null)
            {
                result = value.GetType() == parameter;
            }

            return IsInverted ? !result :  result;
        }
    }
}
