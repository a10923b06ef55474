/*
 * Maps an alarm state string to a color from the application's resource dictionary, compared
 * without regard to case: "Acked" gives SuccessColor, "Active" gives ErrorColor, and
 * "AcknowledgeRequired" or "SourceConditionInvestigating" gives MaintenanceColor.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Converters
{
    /// <summary>
    /// OneWayValueConvert to return the color according to the Alarm state.
    /// </summary>
    public sealed class AlarmStateToColorConverter : OneWayValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ForegroundColor is the fallback returned for null, non-string values and any
            // unrecognised state.
            object result = Application.Current.Resources["ForegroundColor"];
            string statusString = value as string;
            if (statusString != null)
            {
                // Both sides are lowered with the invariant culture, so "ACKED" and "acked" match
                // "Acked" alike on any device locale.
                statusString = statusString.ToLowerInvariant();
                if (statusString == "Acked".ToLowerInvariant())
                {
                    result = Application.Current.Resources["SuccessColor"];
                    return result;
                }

                if (statusString == "Active".ToLowerInvariant())
                {
                    result = Application.Current.Resources["ErrorColor"];
                    return result;
                }

                if (statusString == "AcknowledgeRequired".ToLowerInvariant() ||
                    statusString == "SourceConditionInvestigating".ToLowerInvariant())
                {
                    result = Application.Current.Resources["MaintenanceColor"];
                    return result;
                }
            }

            return result;
        }
    }
}
