using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts DateTime to Short Time string. The converter follows user's current time format setting.
    /// </summary>
    public sealed class ShortDateTimeToStringConverter : OneWayValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;

        /// <summary>
        /// Gets or sets a value indicating whether the result string should contains seconds.
        /// The default value is false.
        /// </summary>
        /// <value><c>true</c> if [show seconds]; otherwise, <c>false</c>.</value>
        public bool ShowSeconds { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortDateTimeToStringConverter"/> class.
        /// </summary>
        public ShortDateTimeToStringConverter()
        {
            ShowSeconds = false;
            // The service may be null, in which case Convert returns null.
            _timeFormatService = ServiceExtensions.GetService<ITimeFormatService>(this);
        }

        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws on null; the value is always converted to local time and the binding
            // culture is passed through.
            return _timeFormatService?.ToTimeString((DateTime)value, true, ShowSeconds, false, culture);
        }
    }
}
