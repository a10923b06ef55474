/*
 * Picks a text color for a log severity name: red for Error and Fatal, orange for Warning, the
 * accent color for Information, Debug and Performance, and gray otherwise.
 */
using Lantedor.Mobile.Core.Converter;

using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public sealed class LogSeverityToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToString is called on the value, so null is not accepted. Matching is exact and
            // case-sensitive.
            switch (value.ToString())
            {
                case "Error":
                case "Fatal":
                    return Color.Red;
                case "Warning":
                    return Color.Orange;
                case "Information":
                case "Debug":
                case "Performance":
                    return Color.Accent;
                default:
                    return Color.Gray;
            }
        }
    }
}
