/*
 * Turns an alarm state string into a localized label from ResourcesProvider for three states, and
 * passes every other value, string or not, through unchanged.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using System;
using System.Text;

namespace Lantedor.Mobile.General.Converters
{
    /// <summary>
    /// OneWayValueConvert to return the label according to the Alarm state.
    /// </summary>
    public sealed class AlarmStateToLabelConverter : OneWayValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = value;
            string stateString = value as string;
            if (stateString != null)
            {
                // Matching here is exact and case-sensitive, unlike the color converter: "Active"
                // has no case and is shown as the raw string "Active", and "acked" is shown as
                // "acked".
                switch (stateString)
                {
                    case "Acked":
                        result = ResourcesProvider.GetString("STR_ACKNOWLEDGED");
                        break;
                    case "AcknowledgeRequired":
                        result = ResourcesProvider.GetString("STR_ACKNOWLEDGE_REQUIRED");
                        break;
                    case "SourceConditionInvestigating":
                        result = ResourcesProvider.GetString("STR_UNDER_INVESTIGATION");
                        break;
                }
            }

            return result;
        }
    }
}
