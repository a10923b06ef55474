using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// DateTimeToSinceFormatConverter
    /// </summary>
    /// <seealso cref="OneWayValueConverter" />
    public sealed class SmartTimeToStringConverter : OneWayValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether [convert to local time].
        /// </summary>
        /// <value><c>true</c> if [convert to local time]; otherwise, <c>false</c>.</value>
        public bool ConvertToLocalTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show seconds].
        /// </summary>
        /// <value><c>true</c> if [show seconds]; otherwise, <c>false</c>.</value>
        public bool ShowSeconds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show milliseconds].
        /// </summary>
        /// <value><c>true</c> if [show milliseconds]; otherwise, <c>false</c>.</value>
        public bool ShowMilliseconds { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [use since format].
        /// </summary>
        /// <value><c>true</c> if [use since format]; otherwise, <c>false</c>.</value>
        public bool UseSinceFormat { get; set; }
        #endregion

        #region Constructors
        public SmartTimeToStringConverter()
        {
            ConvertToLocalTime = true;
            ShowSeconds = false;
            ShowMilliseconds = false;
            UseSinceFormat = false;
            _timeFormatService = ServiceExtensions.GetService<ITimeFormatService>(this);
        }
        #endregion

        #region OneWayValueConverter
        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dt = (DateTime)value;
            // Unset markers show as empty text rather than an unknown label.
            if (dt == DateTime.MinValue || dt == DateTime.MaxValue)
            {
                return string.Empty;
            }
            if (UseSinceFormat)
            {
                // The since format takes precedence and ignores the seconds and milliseconds
                // settings.
                return _timeFormatService.ToSinceString(dt, ConvertToLocalTime);
            }
            return _timeFormatService.ToSmartDateTimeString(dt, ConvertToLocalTime, ShowSeconds, ShowMilliseconds, culture);
        }
        #endregion
    }
}
