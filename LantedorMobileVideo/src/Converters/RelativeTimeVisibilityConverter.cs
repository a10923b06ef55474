/*
 * Multi-binding converter that shows the relative-time label only when not in live mode and the
 * label text is not the localized "LIVE" string.
 */
using System;
using System.Globalization;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public class RelativeTimeVisibilityConverter : IMultiValueConverter
    {
        #region Methods
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 2 && values[0] is string label && values[1] is bool isLive)
            {
                // Live mode hides the label whatever its text is. A wrong value count or wrong
                // types also gives false.
                if (isLive) return false;

                return label != ResourcesProvider.GetString("STR_LIVE");
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
