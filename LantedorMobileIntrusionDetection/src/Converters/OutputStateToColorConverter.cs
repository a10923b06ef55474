/*
 * Colors an output state. Only the on state gets "Normal", every other state gets "Unavailable",
 * and null or values of other types get "ForegroundColor".
 */
namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using System;
    using System.Globalization;
    using Lantedor.Mobile.Core.Converter;
    using Lantedor.Workspace.RestWrappers.Enumerations;

    /// <summary>
    /// Converts an <see cref="OutputStateId" /> to a color.
    /// </summary>
    public sealed class OutputStateToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed OutputStateId matches here. A string naming the state does not, unlike
            // InputStateToColorConverter, which parses text.
            if (value is OutputStateId state)
            {
                switch (state)
                {
                    case OutputStateId.On:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Normal"];

                    default:
                        return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["Unavailable"];
                }
            }

            return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["ForegroundColor"];
        }
    }
}
