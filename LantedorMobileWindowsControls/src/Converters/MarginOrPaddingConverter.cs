using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a double to a Thickness where only one side is defined.
    /// </summary>
    public class MarginOrPaddingConverter : OneWayValueConverter
    {
        /// <summary>
        /// Gets or sets the side.
        /// </summary>
        /// <value>
        /// The side.
        /// </value>
        public Direction Side { get; set; }

        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is accepted; an int or string value gives a zero thickness
            // rather than being converted.
            if (!(value is double v))
            {
                return new Thickness();
            }
            // Side is set from XAML; an unset or other value falls to the default branch and gives
            // zero on every side.
            switch (Side)
            {
                case Direction.Left:
                    return new Thickness(left: v, 0, 0, 0);
                case Direction.Top:
                    return new Thickness(0, top: v, 0, 0);
                case Direction.Right:
                    return new Thickness(0, 0, right: v, 0);
                case Direction.Bottom:
                    return new Thickness(0, 0, 0, bottom: v);
                default:
                    return new Thickness();
            }
        }
    }
}
