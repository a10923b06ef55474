using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Extracts the data from a bookmark message composed in the following format: "USER_NAME : DATA"
    /// Does not convert back.
    /// </summary>
    public sealed class BookmarkMessageToDetailsConverter : IValueConverter
    {
        #region IValueConverter

        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            var message = value.ToString();
            var index = message.IndexOf(':');
            // Requires a colon with at least one character after it; otherwise the whole message
            // is returned unchanged.
            if (index > -1 && index < message.Length - 1)
                return message.Substring(index + 1).Trim();
            return message;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

}
