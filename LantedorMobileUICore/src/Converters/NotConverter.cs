/*
 * Negates a bool, or passes it through unchanged when IsInverted is set; non-bool input yields
 * IsInverted, which is false unless set.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class NotConverter : OneWayValueConverter
    {
        public bool IsInverted { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool val)
            {
                return IsInverted ? val : !val;
            }

            return IsInverted;
        }
    }
}
