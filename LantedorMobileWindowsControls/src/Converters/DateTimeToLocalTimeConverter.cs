using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Formats a DateTime as local time, using the parameter as the format when one is given.
    /// </summary>
    public sealed class DateTimeToLocalTimeConverter : OneWayValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime date = (DateTime)value;

            // MinValue and MaxValue are treated as "no date" and shown as the localized unknown
            // text rather than converted.
            if(date == DateTime.MinValue || date == DateTime.MaxValue)
            {
                return ResourcesProvider.GetString("STR_UNKNOWN");
            }

            // A null or empty parameter falls back to the culture's default format; the app
            // culture is used, not the binding's culture argument.
            return string.IsNullOrEmpty(parameter?.ToString()) ? date.ToLocalTime().ToString(ResourcesProvider.CurrentCulture) : date.ToLocalTime().ToString(parameter.ToString(), ResourcesProvider.CurrentCulture);
        }
    }
}
