/*
 * Turns raw numbers and time spans into short English display strings, and declares the Language
 * values whose Description texts ToDescriptionString reads. The size and bit-rate formatters pick
 * a unit by the absolute value, so negatives keep their sign, and they return an empty string if
 * formatting throws. The public time-span formatter hands off to a private one, which lists each
 * unit that is needed and then keeps only the first parts, up to a precision count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Lantedor.Resources
{
    public static class LanguageHelper
    {
        #region Methods

        /// <summary>
        /// Uses binary steps of 1024 per unit. Below 1024 the value is printed after rounding to
        /// two places, with "byte" only for exactly 1 or -1. Above that it is divided, rounded to
        /// two places and shown with one decimal: 1536 gives 1.5 and "1.5 Kb", and -2048 gives
        /// "-2.0 Kb".
        /// </summary>
        public static string FormatFileSize(double size)
        {
            string result = string.Empty;
            var absSize = Math.Abs(size);
            try
            {
                if (absSize < 1024d)
                {
                    size = Math.Round(size, 2);
                    if (absSize == 1d)
                        result = $"{size} byte";
                    else
                        result = $"{size} bytes";
                }
                else if (absSize < 1048576d)
                {
                    size = size / 1024;
                    size = Math.Round(size, 2);
                    result = $"{size:0.0} Kb";
                }
                else if (absSize < 1073741824d)
                {
                    size = size / 1048576;
                    size = Math.Round(size, 2);
                    result = $"{size:0.0} Mb";
                }
                else if (absSize < 1099511627776d)
                {
                    size = size / 1073741824;
                    size = Math.Round(size, 2);
                    result = $"{size:0.0} Gb";
                }
                else
                {
                    size = size / 1099511627776d;
                    size = Math.Round(size, 2);
                    result = $"{size:0.0} Tb";
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Uses decimal steps of 1000 per unit and is otherwise laid out like FormatFileSize: 999
        /// gives "999 bps", and 2500 gives 2.5 and "2.5 kbps".
        /// </summary>
        public static string FormatBitRate(double bitrate)
        {
            string result = string.Empty;
            var absBitRate = Math.Abs(bitrate);
            try
            {
                if (absBitRate < 1000d)
                {
                    bitrate = Math.Round(bitrate, 2);
                    result = $"{bitrate} bps";
                }
                else if (absBitRate < 1000000d)
                {
                    bitrate = bitrate / 1000;
                    bitrate = Math.Round(bitrate, 2);
                    result = $"{bitrate:0.0} kbps";
                }
                else if (absBitRate < 1000000000d)
                {
                    bitrate = bitrate / 1000000;
                    bitrate = Math.Round(bitrate, 2);
                    result = $"{bitrate:0.0} mps";
                }
                else
                {
                    bitrate = bitrate / 1000000000;
                    bitrate = Math.Round(bitrate, 2);
                    result = $"{bitrate:0.0} gbps";
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Formats the time span.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <param name="precision">The precision.</param>
        /// <param name="useAbrev">if set to <c>true</c> use abbreviations instead of full length labels.</param>
        /// <returns></returns>
        public static string FormatTimeSpan(TimeSpan timeSpan, int precision = int.MaxValue, bool useAbrev = true)
        {
            // No unit is forced, so only units with a value above zero appear, and precision caps
            // how many of those parts are kept. For example, 1 day, 0 hours, 5 minutes and 3
            // seconds with precision 2 gives "1 d 5 min.", and a zero span gives an empty string.
            return FormatTimeSpan(timeSpan, days: false, hours: false, minutes: false, seconds: false, precision: precision, useAbbrev: useAbrev, autoDetermineUnits: true);
        }

        /// <summary>
        /// Formats the time span.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <param name="days">if set to <c>true</c> always show days</param>
        /// <param name="hours">if set to <c>true</c> always show hours.</param>
        /// <param name="minutes">if set to <c>true</c> always show minutes.</param>
        /// <param name="seconds">if set to <c>true</c> always show seconds.</param>
        /// <param name="precision">The precision.</param>
        /// <param name="useAbbrev">if set to <c>true</c> use abbreviations instead of full length labels.</param>
        /// <param name="autoDetermineUnits">if set to <c>true</c> automatically choose which units to show as necessary</param>
        /// <returns></returns>
        private static string FormatTimeSpan(TimeSpan timeSpan, bool days, bool hours, bool minutes, bool seconds, int precision, bool useAbbrev, bool autoDetermineUnits)
        {
            var strings = new List<string>();

            // Units are added from largest to smallest, so precision keeps the largest ones
            // present. Negative components fail the above-zero test and appear only when their
            // flag forces them.
            if (days || (autoDetermineUnits && timeSpan.Days > 0))
            {
                strings.Add(string.Format("{0} {1}", timeSpan.Days, useAbbrev ? "d" : "day(s)"));
            }

            if (hours || (autoDetermineUnits && timeSpan.Hours > 0))
            {
                strings.Add(string.Format("{0} {1}", timeSpan.Hours, useAbbrev ? "hr" : "hour(s)"));
            }

            if (minutes || (autoDetermineUnits && timeSpan.Minutes > 0))
            {
                strings.Add(string.Format("{0} {1}", timeSpan.Minutes, useAbbrev ? "min." : "minute(s)"));
            }

            if (seconds || (autoDetermineUnits && timeSpan.Seconds > 0))
            {
                // Seconds can be zero here only when the seconds flag forces the unit, since the
                // automatic test needs Seconds above zero.
                if (timeSpan.Seconds == 0 && timeSpan.Milliseconds > 0)
                {
                    strings.Add(string.Format("{0} {1}", 1, useAbbrev ? "sec." : "second(s)")); // 1 sec if 0 sec but with milliseconds (we just don't display them)
                }
                else
                {
                    strings.Add(string.Format("{0} {1}", timeSpan.Seconds, useAbbrev ? "sec." : "second(s)"));
                }
            }

            // Each kept part is followed by one space. A precision of zero or less keeps no part
            // and yields an empty string.
            var stringBuilder = new StringBuilder(15);

            for (int i = 0; i < strings.Count && i < precision; ++i)
            {
                stringBuilder = stringBuilder.AppendFormat("{0} ", strings[i]);
            }

            if (stringBuilder.Length > 0)
            {
                // Drops the space after the last part; this is skipped when nothing was appended.
                stringBuilder = stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }

            return stringBuilder.ToString();
        }

        #endregion
    }

    /// <summary>
    /// ToDescriptionString returns the Description text of a value; Auto carries none, so it gives
    /// an empty string.
    /// </summary>
    public enum Language
    {
        [Description("English")]
        English,

        [Description("Français")]
        French,

        Auto
    }
}
