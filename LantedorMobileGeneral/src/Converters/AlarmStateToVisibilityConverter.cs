using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Converters
{
    /// <summary>
    /// OneWayValueConvert to return the visibility according to the Alarm state.
    /// </summary>
    public sealed class AlarmStateToVisibilityConverter : OneWayValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // test to be sure the alarm state is Active, in any other state the acknowledge alarm
            // button should be shown
            if (value is string statusString)
                return statusString != "Active";

            // default behavior
            return false;
        }
    }
}
