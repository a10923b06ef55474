/*
 * Formats an application entity's running state for display. "Running" and "Warning" both read as
 * online, "NotRunning" becomes a last-update phrase with a relative time, and everything else
 * yields null. The time formatter is resolved once, when the converter is built, and reused for
 * every conversion.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Text;

namespace Lantedor.Mobile.General.Converters
{
    /// <summary>
    /// <see cref="IValueConverter"/> used to Convert a mobile application bind with a device's last updated date in a Entity dashboard
    /// </summary>
    public sealed class MobileLastUpdateToStringConverter : OneWayValueConverter
    {
        #region Variables

        private readonly ITimeFormatService _timeFormatService;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MobileLastUpdateToStringConverter()
        {
            // Resolved in the constructor, so the service must be available wherever this
            // converter is instantiated.
            _timeFormatService = this.GetService<ITimeFormatService>();
        }

        #endregion

        #region OneWayValueConverter Overrides

        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string state = string.Empty;
            // DateTime.MinValue marks "no timestamp"; a non-ApplicationEntity value keeps the
            // empty state, matches no case and returns null.
            DateTime lastState = DateTime.MinValue;

            if (value is ApplicationEntity result)
            {
                state = result.RunningState;
                lastState = result.LastLoggedTimestamp;
            }

            switch (state)
            {
                case "Running":
                case "Warning":
                    return ResourcesProvider.GetString("STR_ONLINE");
                case "NotRunning":
                    if (lastState != DateTime.MinValue)
                    {
                        // The timestamp is converted to local time before the relative text is
                        // built; a NotRunning entity whose timestamp is still MinValue falls out
                        // of the switch and returns null.
                        return $"{ResourcesProvider.GetString("STR_LAST_UPDATE")} {_timeFormatService.ToRelativeTimeString(lastState.ToLocalTime())}";
                    }
                    break;
            }

            return null;
        }

        #endregion
    }
}
