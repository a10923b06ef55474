/*
 * Formats a bound DateTime as text through an ITimeFormatService; ShowSeconds, settable from
 * markup, decides whether seconds appear.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Converters
{
    public class MCDateTimeToStringConverter : OneWayValueConverter
    {
        public bool ShowSeconds { get; set; }
        private readonly ITimeFormatService _timeFormatService;
        public MCDateTimeToStringConverter()
        {
            // The service is resolved once, so it must be available when the converter is created.
            _timeFormatService = this.GetService<ITimeFormatService>();
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-DateTime input yields null.
            if (!(value is DateTime)) return null;
            var dateTime = (DateTime)value;
            return _timeFormatService.ToDateTimeString(dateTime, true, false, true, ShowSeconds);
        }
    }
}
