using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Common;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Converters
{
    /// <summary>
    /// Distance feed back converter.
    /// </summary>
    public sealed class DistanceConverter : OneWayValueConverter
    {
        /// <summary>
        /// Empty constructor which trigger the evaluation of the UnitType during instantiation.
        /// </summary>
        public DistanceConverter()
        {
            // IsMetric is static, so each new converter overwrites the unit for every converter
            // from the current settings.
            var settings = this.GetService<IPersistentSettingsService>();
            IsMetric = settings.DistanceUnit == DistanceUnits.Metric;
        }
        /// <summary>
        /// Gets or sets a value indicating whether the distance should use Metric
        /// </summary>
        public static bool IsMetric { get; set; } = false;

        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not a Distance show as an empty string instead of failing.
            if (value is Distance distance)
            {
                return Convert(distance, IsMetric);
            }

            return string.Empty;
        }

        /// <summary>
        /// Convert the distance to the requested measure.
        /// </summary>
        /// <param name="distance">The distance to convert.</param>
        /// <param name="isMetric">A value indicating whether the distance should use metric.</param>
        /// <returns>The distance string to display</returns>
        public static string Convert(Distance distance, bool isMetric)
        {
            string from;

            if(isMetric)
            {
                var meters = distance.ToMeters();
                // Distances switch to the larger unit from 1000 base units on: 999 m shows as
                // metres, 1000 m as kilometres, and likewise 1000 ft switches to miles.
                if (meters.Value >= 1000)
                {
                    // Only the large units use the "U" format with the resource culture; small
                    // values use their default ToString.
                    from = distance.ToKilometers().ToString("U", ResourcesProvider.CurrentCulture);
                }
                else
                {
                    from = meters.ToString();
                }
            }
            else
            {
                var feet = distance.ToFeet();
                if (feet.Value >= 1000)
                {
                    from = distance.ToStatuteMiles().ToString("U", ResourcesProvider.CurrentCulture);
                }
                else
                {
                    from = feet.ToString();
                }
            }

            // Trim strips the leading and trailing spaces the unit formatting may add.
            return from.Trim();
        }
    }
}
