using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Extracts the user from a bookmark message composed in the following format: "USER_NAME : DATA"
    /// Does not convert back.
    /// </summary>
    public sealed class BookmarkMessageToUserConverter : IValueConverter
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
            // Only the first colon splits user from details, so later colons stay in the details.
            var index = message.IndexOf(':');
            // Index 0 means an empty user before the colon and, like no colon at all, yields null;
            // for "bob : hi" this returns "bob".
            if (index > 0)
                return message.Substring(0, index).Trim();
            return null;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

}
