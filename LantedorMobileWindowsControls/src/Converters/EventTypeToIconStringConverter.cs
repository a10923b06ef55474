/*
 * Turns an event type string into an icon string by reusing EventTypeToIconConverter's mapping and
 * then calling GetIcon. Any non-string value, including null, gives an empty string.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public sealed class EventTypeToIconStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is string s) ? EventTypeToIconConverter.Convert(s).GetIcon() : string.Empty;
        }
    }
}
