/*
 * Picks an icon string for a log severity name, using the same name groups as
 * LogSeverityToColorConverter. Unmatched names get the outline info icon.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Core.Converter;

using System;
using System.Globalization;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public sealed class LogSeverityToIconConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToString is called on the value, so null is not accepted. An enum whose member names
            // match these labels works the same as a string.
            switch (value.ToString())
            {
                case "Error":
                case "Fatal":
                    return Icons.Error.GetIcon();
                case "Warning":
                    return Icons.Warning.GetIcon();
                case "Information":
                case "Debug":
                case "Performance":
                    return Icons.InfoFilled.GetIcon();
                default:
                    return Icons.InfoOutline.GetIcon();
            }
        }
    }
}
