using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converter that cast the value parameter as a DateTime value and format the string depending
    /// on the preferences.
    /// </summary>
    public sealed class DateTimeToStringConverter : OneWayValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;

        /// <summary>
        /// Constructor
        /// </summary>
        public DateTimeToStringConverter()
        {
            // The service is resolved once per converter instance; if none is found, Convert
            // returns null.
            _timeFormatService = this.GetService<ITimeFormatService>();
        }

        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast directly, so a non-DateTime value throws.
            return _timeFormatService?.ToDateTimeString((DateTime)value, culture: culture);
        }
    }
}
