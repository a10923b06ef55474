using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    /// <summary>
    /// True when the value equals the enum value given as parameter (false when inverted). Back,
    /// true gives the parameter.
    /// </summary>
    public sealed class EnumToBoolConverter : IValueConverter
    {
        public bool IsInverted { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter) != IsInverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isSet && isSet != IsInverted ? parameter : Binding.DoNothing;
        }
    }
}
