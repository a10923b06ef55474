/*
 * Picks a resource color per arming state. Arming warns, partial and mixed share "Normal", an
 * alarm shows "Unavailable", full arming shows "SuccessColor", and everything else uses
 * "ForegroundColor".
 */
namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using System;
    using System.Globalization;
    using Lantedor.Mobile.Core.Converter;
    using Lantedor.Workspace.RestWrappers.Enumerations;

    /// <summary>
    /// Converts an <see cref="ArmingStateId"/> to a color used by UI components.
    /// </summary>
    public class AreaArmedStateToColorConverter : OneWayValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ArmingStateId armingStateId)
            {
                switch (armingStateId)
                {
                    case ArmingStateId.Arming:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["WarningColor"];

                    // Partial and mixed arming share one color, so the color alone cannot tell
                    // them apart.
                    case ArmingStateId.Partial:
                    case ArmingStateId.Mixed:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Normal"];

                    case ArmingStateId.AlarmState:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Unavailable"];

                    case ArmingStateId.FullyArmed:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["SuccessColor"];

                    // Unlisted states get the same "ForegroundColor" as null or non-enum input, so
                    // the color cannot separate them from a missing value.
                    default:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["ForegroundColor"];
                }
            }

            return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["ForegroundColor"];
        }
    }
}
