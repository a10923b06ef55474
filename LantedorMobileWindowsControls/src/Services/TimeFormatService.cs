/*
 * Formats dates and times for display in the current resource culture unless another is given.
 * ToDateTimeString joins ToDateString, which always ends with a space, to ToTimeString;
 * ToSmartDateTimeString picks among these by how close the date is to today. ToTimeString uses a
 * 12-hour pattern unless the server advanced setting DisplayTimeFormatFromMobileOS is true and the
 * device reports 24-hour time. ToRelativeTimeString and ToSinceString build short English phrases
 * from the difference to the current local time.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Service responsible to generate date and time string according to the time format selector in settings
    /// </summary>
    public class TimeFormatService : ITimeFormatService
    {
        /// <summary>
        /// Thresholds in seconds that pick the unit in ToSinceString.
        /// </summary>
        const int SecondInAMinute    = 60;
        const int SecondInAnHour    = 3600;
        const int SecondInADay        = 86400;

        private readonly IWorkspaceSecurityCenterClient _scClient;
        private readonly INativeTimeFormatService _nativeTimeFormatService;
        /// <summary>
        /// AM/PM suffixes that ToTimeString lifts off so that seconds and milliseconds can be
        /// inserted before them.
        /// </summary>
        private readonly string[] _remove = new[]{ " AM", " PM" };

        public TimeFormatService(IWorkspaceSecurityCenterClient client, INativeTimeFormatService nativeTimeFormatService)
        {
            _scClient = client;
            _nativeTimeFormatService = nativeTimeFormatService;
        }

        /// <summary>
        /// Patterns by flag: year with textual month gives "yyyy MMM. d", year alone "yyyy-MM-dd",
        /// neither "MM-dd", textual month alone "MMM. d". A null dateTime yields a single space.
        /// </summary>
        public string ToDateString(DateTime? dateTime, bool convertToLocal = true, bool showYear = false, bool isMonthTextual = false, System.Globalization.CultureInfo culture = null)
        {
            string dateString = string.Empty;
            string formatString = string.Empty;
            string yearFormat = string.Empty;
            string monthFormat = string.Empty;

            if (culture == null) culture = ResourcesProvider.CurrentCulture;

            if (convertToLocal)
                dateTime = dateTime?.ToLocalTime();

            if (showYear)
            {
                yearFormat = "yyyy";
            }

            if (isMonthTextual)
            {
                monthFormat = "MMM. d";
                if (showYear)
                    monthFormat = " " + monthFormat;
            }
            else
            {
                monthFormat = "MM-dd";
                if (showYear)
                    monthFormat = "-" + monthFormat;
            }
            formatString = yearFormat + monthFormat;

            // The trailing space separates the date from the time that ToDateTimeString appends.
            dateString += dateTime?.ToString(formatString, culture) + " ";

            return dateString;
        }

        public string ToDateTimeString(DateTime? dateTime, bool convertToLocal = true, bool showYear = false, bool isMonthTextual = false, bool showSeconds = false, bool showMilliseconds = false, System.Globalization.CultureInfo culture = null)
        {
            string dateTimeString = string.Empty;

            dateTimeString = ToDateString(dateTime, convertToLocal, showYear, isMonthTextual, culture);
            dateTimeString += ToTimeString(dateTime, convertToLocal, showSeconds, showMilliseconds, culture);

            return dateTimeString;
        }

        /// <summary>
        /// This method return a string representation of the DateTime based on distance to Now
        /// </summary>
        /// <returns>
        /// A date time string that depends on the distance to today
        /// </returns>
        /// <param name="dateTime">DateTime to generate the string from</param>
        /// <param name="convertToLocal">Convert the datetime parameter to local time</param>
        /// <param name="showSeconds">Include the seconds in the string </param>
        /// <param name="showMilliseconds">Include the milliseconds in the string</param>
        /// <param name="culture">Use specific culture info for the format</param>
        public string ToSmartDateTimeString(DateTime? dateTime, bool convertToLocal = true, bool showSeconds = false, bool showMilliseconds = false, System.Globalization.CultureInfo culture = null)
        {
            if (dateTime == null)
                return String.Empty;

            DateTime date = dateTime.Value;

            if (culture == null) culture = ResourcesProvider.CurrentCulture;

            // Converted once here; the helpers below get convertToLocal false so the time is not
            // shifted twice.
            if (convertToLocal)
                date = date.ToLocalTime();

            // The same local day shows only the time, the same year adds month and day, and any
            // other year adds the year too.
            if (date.Date.Year == DateTime.Now.Year && date.Date.Month == DateTime.Now.Month && date.Date.Day == DateTime.Now.Day)
            {
                return ToTimeString(date, false, showSeconds, showMilliseconds, culture);
            }
            else if (date.Date.Year == DateTime.Now.Year)
            {
                return ToDateTimeString(date, false, false , false, showSeconds, showMilliseconds, culture);
            }
            else
                return ToDateTimeString(date, false, true , false, showSeconds, showMilliseconds, culture);
        }

        public string ToTimeString(DateTime? dateTime, bool convertToLocal = true, bool showSeconds = false, bool showMilliseconds = false, System.Globalization.CultureInfo culture = null)
        {
            string timeString = string.Empty;
            string timeFormat = string.Empty;
            string remove = string.Empty;

            if (culture == null) culture = ResourcesProvider.CurrentCulture;

            if (convertToLocal)
                dateTime = dateTime?.ToLocalTime();

            // The device 24-hour check is consulted only when the advanced setting exists, reads
            // as a bool and is true; otherwise the 12-hour pattern is used.
            if(_scClient.AdvancedSettings.TryGetValue<bool>("DisplayTimeFormatFromMobileOS", out var useNativeTimeFormat) && useNativeTimeFormat)
            {
                if (_nativeTimeFormatService.CheckIs24TimeFormat())
                {
                    timeFormat = "HH:mm";
                }
                else
                { 
                    timeFormat = "hh:mm tt";
                }
            }
            else
            {
                timeFormat = "hh:mm tt";
            }

            timeString += dateTime?.ToString(timeFormat, culture);

            // For a culture with AM/PM designators, 14:05:09.123 gives "02:05 PM"; " PM" is cut
            // off, seconds and milliseconds are appended to make "02:05:09.123", and the suffix is
            // restored as "02:05:09.123 PM". A designator matching neither entry stays in place,
            // and seconds follow it.
            foreach (string str in _remove)
            {
                if (timeString.EndsWith(str))
                {
                    remove = str;
                    timeString = timeString.Remove(timeString.Length - str.Length);
                    break;
                }
            }

            if (showSeconds)
                timeString += ":" + dateTime?.ToString("ss", culture);

            if (showMilliseconds)
                timeString += "." + dateTime?.ToString("fff", culture);

            if (remove != string.Empty)
            {
                timeString += remove;
            }

            return timeString;
        }

        /// <summary>
        /// Reports only the device preference and does not read the DisplayTimeFormatFromMobileOS
        /// setting that ToTimeString checks.
        /// </summary>
        public string GetNativeTimeFormat()
        {
            string timeFormat = string.Empty;

            if (_nativeTimeFormatService.CheckIs24TimeFormat())
            {
                timeFormat = "HH:mm";
            }
            else
            {
                timeFormat = "hh:mm tt";
            }

            return timeFormat;
        }

        public string ToRelativeTimeString(DateTime? dateTime)
        {
            // Only UTC values are converted; Local and Unspecified values are taken as already
            // local.
            var localTime = dateTime?.Kind == DateTimeKind.Utc ? dateTime?.ToLocalTime() : dateTime;
            var today = DateTime.Now;

            // TimeSpan.Days truncates toward zero, so anything under 24 hours either side of now
            // counts as 0 and shows a clock time; 30 hours ahead gives "in 1 days", 36 hours back
            // gives "1 days ago". The last branch is reached only for a null dateTime, because
            // every comparison with a null Days is false.
            var difference = localTime - today;

            if (difference?.Days == 0)
            {
                return $"at {localTime?.ToShortTimeString()}";
            }
            else if (difference?.Days > 0)
            {
                return $"in {difference?.Days} days";
            }
            else if (difference?.Days < 0)
                return $"{Math.Abs(difference?.Days ?? 0)} days ago";
            else
                return $"at {localTime?.Hour}:{localTime?.Minute}";
        }

        /// <summary>
        /// Returns an empty string for null; future times are clamped to zero and read as "Now".
        /// </summary>
        public string ToSinceString(DateTime? dateTime, bool convertToLocal = true)
        {
            var dateString = string.Empty;
            if (dateTime != null)
            {
                int secondsSinceLastUpdate;

                if (convertToLocal)
                    dateTime = dateTime?.ToLocalTime();

                var today = DateTime.Now;
                var dateDifference = today - dateTime;

                secondsSinceLastUpdate = (Int32) (dateDifference?.TotalSeconds ?? 0);

                if (secondsSinceLastUpdate < 0)
                {
                    secondsSinceLastUpdate = 0;
                }

                // Whole units are truncated: 90 seconds give "1 min ago", 7,500 seconds give "2
                // hours ago" and 86,400 seconds give "1 day ago".
                if (secondsSinceLastUpdate < SecondInAMinute)
                {
                    dateString = "Now";
                }
                else if (secondsSinceLastUpdate >= SecondInAMinute && secondsSinceLastUpdate < SecondInAnHour)
                {
                    dateString = $"{secondsSinceLastUpdate/SecondInAMinute} min ago";
                }
                else if  (secondsSinceLastUpdate >= SecondInAnHour && secondsSinceLastUpdate < SecondInADay)
                {
                    var hours = (secondsSinceLastUpdate/SecondInAnHour);
                    if (hours > 1)
                    {
                        dateString = $"{hours} hours ago";
                    }
                    else
                    {
                        dateString = $"{hours} hour ago";
                    }
                }
                else
                {
                    var days = (secondsSinceLastUpdate/SecondInADay);
                    if (days > 1)
                    {
                        dateString = $"{days} days ago";
                    }
                    else
                    {
                        dateString = $"{days} day ago";
                    }
                }
            }

            return dateString;
        }
    }
}
