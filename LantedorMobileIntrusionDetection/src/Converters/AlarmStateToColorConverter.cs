/*
 * Maps an alarm state to a resource color: active to "Active", the three auxiliary inputs to
 * "WarningColor", reset to "ForegroundColor", and any other state to "Unavailable".
 */
namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using System;
    using System.Globalization;
    using Lantedor.Mobile.Core.Converter;
    using Lantedor.Workspace.RestWrappers.Enumerations;

    /// <summary>
    /// Converts an <see cref="AlarmStateId"/> to a color.
    /// </summary>
    public class AlarmStateToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value of another type falls through to "ForegroundColor". An unlisted
            // alarm state gets "Unavailable" instead.
            if (value is AlarmStateId alarmStateId)
            {
                switch (alarmStateId)
                {
                    case AlarmStateId.Active:
                        // Each cast unboxes the resource, so every key used here must hold a
                        // Color.
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Active"];

                    case AlarmStateId.AuxInput1:
                    case AlarmStateId.AuxInput2:
                    case AlarmStateId.AuxInput3:
                        {
                            return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["WarningColor"];
                        }
                    case AlarmStateId.Reset:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["ForegroundColor"];

                    default:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Unavailable"];
                }
            }

            return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["ForegroundColor"];
        }
    }
}
