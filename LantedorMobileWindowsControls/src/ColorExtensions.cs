using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class ColorExtensions
    {
        private static readonly int _hexMinValue = 0;

        private static readonly int _hexMaxValue = 255;

        /// <summary>
        /// Converts a Xamarin.Forms.Color object to its corresponding RGBA representation.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>Returns a string color representation in the form #RRGGBBAA where:
        /// AA is the alpha channel transparency</returns>
        public static string ToRGBA(this Color color)
        {
            // Colour channels are fractions from 0 to 1; each is scaled to 0–255 and clamped, so
            // out-of-range values still give two hex digits.
            var hexAlpha = PercentToHexValue(color.A);

            var rgbString = color.ToRGB();

            var rgbaString = $"{rgbString}{hexAlpha:X2}";

            return rgbaString;
        }

        /// <summary>
        /// Converts a Xamarin.Forms.Color object to its corresponding HEX RGB representation.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>Returns a string color representation in the form #RRGGBB</returns>
        public static string ToRGB(this Color color)
        {
            var hexRed = PercentToHexValue(color.R);
            var hexGreen = PercentToHexValue(color.G);
            var hexBlue = PercentToHexValue(color.B);

            var rgbString = $"#{hexRed:X2}{hexGreen:X2}{hexBlue:X2}";

            return rgbString;
        }

        private static int PercentToHexValue(double percentage)
        {
            // Truncates rather than rounds, e.g. 0.5 gives 127 (7F).
            var hexValue = (int)(percentage * _hexMaxValue);

            return NormalizeHexValue(hexValue);
        }

        private static int NormalizeHexValue(int hexValue)
        {
            return Math.Max(_hexMinValue, Math.Min(hexValue, _hexMaxValue));
        }
    }
}
