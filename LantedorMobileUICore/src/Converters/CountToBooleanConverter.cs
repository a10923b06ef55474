/*
 * Turns an int count into a bool by comparing it with HigherThan: true when the count exceeds it,
 * or, with IsInverted set, true when it does not (count 0, HigherThan 0 gives false, inverted
 * true).
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class CountToBooleanConverter : OneWayValueConverter
    {
        public int HigherThan { get; set; } = 0;

        public bool IsInverted { get; set; } = false;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int count)
            {
                if (IsInverted)
                {
                    return count <= HigherThan;
                }

                return count > HigherThan;
            }

            // Non-int input, null included, gives false even when IsInverted is set.
            return false;
        }

    }
}
