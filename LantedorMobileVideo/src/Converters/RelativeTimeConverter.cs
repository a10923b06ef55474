/*
 * Renders a DateTime as localized relative text such as "5 minutes ago", or as a "plus" form for
 * future times. It picks the single largest non-zero unit among days, hours, minutes and seconds.
 * The last shown delta is kept per instance to damp jitter between refreshes.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public class RelativeTimeConverter : OneWayValueConverter
    {
        /// <summary>
        /// Shared by every Convert call on this instance. Bindings that share one converter
        /// instance also share this smoothing state.
        /// </summary>
        private TimeSpan m_previousDelta;
        /// <summary>
        /// Typed shortcut for code-behind callers. It always gets a string back, because every path
        /// through Convert returns one.
        /// </summary>
        public string Convert(DateTime currentTime)
        {
            return (string)Convert(currentTime, null, null, null);
        }

        #region Methods
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            if (value is DateTime date)
            {
                // DateTime.MinValue is treated as "no time" and shows nothing.
                if (date.Equals(DateTime.MinValue))
                    return string.Empty;

                // The delta is measured against UTC now, so a local-time input is off by the
                // device's UTC offset.
                var delta = DateTime.UtcNow - date;

                // Work around rounding issues.
                if (Math.Abs(delta.Subtract(m_previousDelta).TotalMilliseconds) < 500)
                {
                    delta = m_previousDelta;
                }
                else
                {
                    m_previousDelta = delta;
                }

                // These checks read single components, not totals, and go from largest to
                // smallest. Example: 1 h 30 m has Hours 1, so it shows the singular hour text with
                // 1, and the 30 minutes are dropped. 25 h shows as 1 day.
                if (delta.Days > 0)
                {
                    return string.Format(delta.Days == 1 ? ResourcesProvider.GetString("STR_DAY_AGO") : ResourcesProvider.GetString("STR_DAYS_AGO"), delta.Days);
                }
                // A negative delta means the date is in the future, so the "plus" strings are
                // formatted with the absolute value.
                if (delta.Days < 0)
                    return string.Format(delta.Days == -1 ? ResourcesProvider.GetString("STR_PLUS_DAY") : ResourcesProvider.GetString("STR_PLUS_DAYS"), Math.Abs(delta.Days));
                if (delta.Hours > 0)
                    return string.Format(delta.Hours == 1 ? ResourcesProvider.GetString("STR_HOUR_AGO") : ResourcesProvider.GetString("STR_HOURS_AGO"), delta.Hours);
                if (delta.Hours < 0)
                    return string.Format(delta.Hours == -1 ? ResourcesProvider.GetString("STR_PLUS_HOUR") : ResourcesProvider.GetString("STR_PLUS_HOURS"), Math.Abs(delta.Hours));
                // Minutes and seconds use a single format each, with no singular form, unlike days
                // and hours.
                if (delta.Minutes > 0)
                    return string.Format(ResourcesProvider.GetString("STR_MINUTES_AGO"), delta.Minutes);
                if (delta.Minutes < 0)
                    return string.Format(ResourcesProvider.GetString("STR_PLUS_MINUTES"), Math.Abs(delta.Minutes));
                if (delta.Seconds > 0)
                    return string.Format(ResourcesProvider.GetString("STR_SECONDS_AGO"), delta.Seconds);
                // A delta under one second in either direction matches no branch and falls through
                // to an empty string.
                if (delta.Seconds < 0)
                    return string.Format(ResourcesProvider.GetString("STR_PLUS_SECONDS"), Math.Abs(delta.Seconds));
            }

            return string.Empty;
        }
        #endregion
    }
}
