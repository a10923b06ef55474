/*
 * Multi-binding converter that decides whether the camera watermark shows. It takes three
 * booleans: paused, pausable, and timeline time valid.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public class CameraWatermarkVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Implementation

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other count of values, or a non-bool entry, gives false.
            if (values != null && values.Length == 3 && values[0] is bool isPaused && values[1] is bool isPausable && values[2] is bool validTimelineTime)
            {
                // Example: paused and pausable gives true. Paused but not pausable gives false,
                // whatever the third value is.
                if (isPaused && isPausable) return true;
                if (!isPaused && validTimelineTime) return true;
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
