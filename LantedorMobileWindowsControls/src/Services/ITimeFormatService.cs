using System;
using System.Globalization;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Provide utility function for formatting time and dates for display in the UI.
    /// </summary>
    public interface ITimeFormatService
    {
        /// <summary>
        /// DateTime string
        /// </summary>
        /// <param name="dateTime">The date/time.</param>
        /// <param name="convertToLocal">if set to <c>true</c> [convert to local].</param>
        /// <param name="showYear">if set to <c>true</c> [show year].</param>
        /// <param name="isMonthTextual">if set to <c>true</c> [is month textual].</param>
        /// <param name="showSeconds">if set to <c>true</c> [show seconds].</param>
        /// <param name="showMilliseconds">if set to <c>true</c> [show milliseconds].</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        string ToDateTimeString(DateTime? dateTime, bool convertToLocal = true, bool showYear = false, bool isMonthTextual = false, bool showSeconds = false, bool showMilliseconds = false, CultureInfo culture = null);

        /// <summary>
        /// Date string
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <param name="convertToLocal">if set to <c>true</c> [convert to local].</param>
        /// <param name="showYear">if set to <c>true</c> [show year].</param>
        /// <param name="isMonthTextual">if set to <c>true</c> [is month textual].</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        string ToDateString(DateTime? dateTime, bool convertToLocal = true, bool showYear = false, bool isMonthTextual = false, CultureInfo culture = null);

        /// <summary>
        /// Smart DateTime string display
        /// </summary>
        /// <param name="dateTime">The date/time.</param>
        /// <param name="convertToLocal">if set to <c>true</c> [convert to local].</param>
        /// <param name="showSeconds">if set to <c>true</c> [show seconds].</param>
        /// <param name="showMilliseconds">if set to <c>true</c> [show milliseconds].</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        string ToSmartDateTimeString(DateTime? dateTime, bool convertToLocal = true, bool showSeconds = false, bool showMilliseconds = false, CultureInfo culture = null);

        /// <summary>
        /// Time string
        /// </summary>
        /// <param name="dateTime">The date/time.</param>
        /// <param name="convertToLocal">if set to <c>true</c> [convert to local].</param>
        /// <param name="showSeconds">if set to <c>true</c> [show seconds].</param>
        /// <param name="showMilliseconds">if set to <c>true</c> [show milliseconds].</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        string ToTimeString(DateTime? dateTime, bool convertToLocal = true, bool showSeconds = false, bool showMilliseconds = false, CultureInfo culture = null);

        /// <summary>
        /// Relative Time string
        /// </summary>
        /// <param name="dateTime">The date/time.</param>
        /// <returns>System.String.</returns>
        string ToRelativeTimeString(DateTime? dateTime);

        /// <summary>
        /// Display the amount of time since the provided date
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <param name="convertToLocal">if set to <c>true</c> [convert to local].</param>
        /// <returns>System.String.</returns>
        string ToSinceString(DateTime? dateTime, bool convertToLocal = true);

        /// <summary>
        /// Returns format configured in the system.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetNativeTimeFormat();
    }
}
