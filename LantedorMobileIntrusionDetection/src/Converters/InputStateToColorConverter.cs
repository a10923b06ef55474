/*
 * Turns an input state given as text into a resource color. The text is parsed by enum name, the
 * listed states pick their colors, and anything else uses "ForegroundColor".
 */
namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using System;
    using System.Globalization;
    using Color = Xamarin.Forms.Color;
    using Application = Xamarin.Forms.Application;
    using Lantedor.Mobile.Core.Converter;
    using Lantedor.Workspace.RestWrappers.Enumerations;

    /// <summary>
    /// Converts an <see cref="InputStateId"/> to a color.
    /// </summary>
    public sealed class InputStateToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed InputStateId is not a string, so it skips this branch and gets
            // "ForegroundColor". The binding must supply the state's text.
            if (value is string stateText)
            {
                // Enum.TryParse is case-sensitive here, so "linecut" fails and falls to the final
                // return. A numeric string parses to that value and, if it is not listed below,
                // reaches the default case.
                if (Enum.TryParse(stateText, out InputStateId state))
                {
                    switch (state)
                    {
                        case InputStateId.Normal:
                            return (Color)Application.Current.Resources["Normal"];

                        case InputStateId.Active:
                            return (Color)Application.Current.Resources["Active"];

                        // Physical fault, trouble and line cut all share the "Trouble" color.
                        case InputStateId.PhysicalFault:
                            return (Color)Application.Current.Resources["Trouble"];

                        case InputStateId.Trouble:
                            return (Color)Application.Current.Resources["Trouble"];

                        case InputStateId.LineCut:
                            return (Color)Application.Current.Resources["Trouble"];

                        case InputStateId.TamperOpen:
                            return (Color)Application.Current.Resources["Unavailable"];

                        case InputStateId.Idle:
                            return (Color)Application.Current.Resources["Unavailable"];

                        default:
                            return (Color)Application.Current.Resources["ForegroundColor"];
                    }
                }
            }

            return (Color)Application.Current.Resources["ForegroundColor"];
        }
    }
}
