/*
 * Multiplies the value by the binding parameter, both parsed as non-negative integers, and clamps
 * the product to MinimumValue..MaximumValue; 3 with parameter 40 and a maximum of 100 gives 100.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class IntMultiplierConverter : OneWayValueConverter
    {
        public double MinimumValue { get; set; } = 0;

        public double MaximumValue { get; set; } = double.MaxValue;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (uint.TryParse(value?.ToString(), out var intValue))
            {
                // An inverted range skips the multiplication and returns the value unchanged.
                if (MinimumValue > MaximumValue) return value;

                if (uint.TryParse(parameter?.ToString(), out var multiplier))
                {
                    // Casting to double before multiplying keeps a large product from wrapping as
                    // uint arithmetic would.
                    var result = (double)intValue * multiplier;

                    result = Math.Max(MinimumValue, result);
                    result = Math.Min(MaximumValue, result);

                    return result;
                }
            }

            // If either parse fails, the parameter itself is returned.
            return parameter;
        }
    }
}
