/*
 * Formats a live-view timestamp. It shows the localized "now" text when the value lies more than
 * 100 ms ahead of the local clock, and otherwise shows the formatted time.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public sealed class LiveDateToNativeConverter : OneWayValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;

        public LiveDateToNativeConverter()
        {
            _timeFormatService = this.GetService<ITimeFormatService>();
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a DateTime, or the cast throws. Example: Now plus 1 s gives
            // STR_NOW. Now minus 5 s and exactly now both give the time string, because only a
            // future gap above 100 ms counts.
            var relativeTimeLive = (DateTime)value - DateTime.Now > TimeSpan.FromMilliseconds(100)
                ? ResourcesProvider.GetString("STR_NOW")
                : _timeFormatService.ToTimeString((DateTime)value, true, false, false, culture);
            return relativeTimeLive;
        }
    }
}
