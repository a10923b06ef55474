using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a boolean to an image source where true yields the 'thumbnails.png' image, false
    /// yields the 'list.png' image.
    /// </summary>
    public sealed class IsListModeImageSourceConverter : IValueConverter
    {
        #region IValueConverter implementation

        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for null; true shows the thumbnails image, meaning the button offers
            // the other mode.
            return ImageSource.FromFile((bool)value ? "thumbnails.png" : "list.png");
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

}
