/*
 * Parses a color string with Xamarin.Forms' color converter and returns null instead of throwing
 * for null, empty or unparseable input.
 */
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Extensions
{
    public static class ColorExtensions
    {
        public static Color? ToColor(this string hexColor)
        {
            Color? result = null;
            if (string.IsNullOrEmpty(hexColor))
            {
                return result;
            }

            try
            {
                var converter = new ColorTypeConverter();
                var color = converter.ConvertFromInvariantString(hexColor);
                // The converter returns object, so only an actual Color result is kept and
                // anything else leaves null.
                if (color is Color finalColor)
                {
                    result = finalColor;
                }
            }
            catch (Exception)
            {
                result = null;
            }

            return result;
        }
    }
}
