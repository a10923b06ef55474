/*
 * Multi-binding converter that decides whether the custom timeline shows. It takes three booleans:
 * at the live point, time valid, and live mode.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.UI.Core.Converters;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public class CustomTimelineVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Implementation

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 3 && values[0] is bool isAtLive && values[1] is bool isTimeValid && values[2] is bool isLive)
            {
                // In live mode the timeline shows only after the user has moved away from the live
                // point and the time is valid. Example: live, not at live, valid gives true.
                if (isLive)
                {
                    return !isAtLive && isTimeValid;
                }
                // This is always true once the live branch has returned, so outside live mode the
                // result simply follows isTimeValid.
                if (!isLive)
                {
                    return isTimeValid;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Throws, so bindings that use this converter must be one-way.
            throw new NotSupportedException();
        }

        #endregion
    }
}
