using System;
using System.Globalization;
using Generic = System.Collections.Generic;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Pages.Views
{
    /// <summary>
    /// Converts a selection state and a color into the color to display.
    /// </summary>
    internal sealed class IsSelectedToColorConverter : IMultiValueConverter
    {

        /// <summary>
        /// Returns the given color only when the first value is true and the second is a Color.
        /// With any other count or type of values it returns transparent.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isSelected = false;
            Color color = Color.Transparent;

            // Verify the number of items in the collection
            if (values?.Length == 2)
            {
                // Validate and get the firstValue
                if (values[0] is bool)
                    isSelected = (bool)values[0];
                else
                    return color;

                // Validate and since both values are valid get the value
                if (values[1] is Color)
                    color = (Color)values[1];
                else
                    return color;
            }

            if (isSelected)
            {
                return color;
            }

            return Color.Transparent;
        }

        /// <summary>
        /// Only one-way binding is supported, so no values are produced back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
