/*
 * Turns an event into short text: its friendly name, then the relative time of its timestamp in
 * local time, such as a name followed by a phrase like "5 minutes ago".
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.AccessControl.Converters
{
    public sealed class EventToShortDescriptionConverter : OneWayValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;

        public EventToShortDescriptionConverter()
        {
            // The time format service is resolved once, when the converter is constructed.
            _timeFormatService = this.GetService<ITimeFormatService>();
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not an EventBase, null included, becomes an empty string.
            if (!(value is EventBase e))
                return string.Empty;

            return $"{EventToFriendlyNameConverter.Convert(e)} {_timeFormatService.ToRelativeTimeString(e.Timestamp.ToLocalTime())}";
        }
    }
}
