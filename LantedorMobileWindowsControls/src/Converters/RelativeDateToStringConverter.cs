using System;
using System.Globalization;

using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a relative date to a string. The converter returns the text today, yesterday or the date in a friendly format.
    ///    YYYY-MM-DD --> Today or Yesterday or a long date
    /// </summary>
    /// <seealso cref="Lantedor.Mobile.Core.Converter.OneWayValueConverter" />
    public sealed class RelativeDateToStringConverter : OneWayValueConverter
    {
        /// <summary>
        /// These texts are static so every instance shares them, and each instance's handler
        /// refreshes them when resources change.
        /// </summary>
        private static string TodayText = ResourcesProvider.GetString("STR_TODAY");
        private static string YesterdayText = ResourcesProvider.GetString("STR_YESTERDAY");

        /// <summary>
        /// Gets or sets a value indicating whether [convert to local].
        /// </summary>
        public bool ConvertToLocal { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelativeDateToStringConverter"/> class.
        /// </summary>
        public RelativeDateToStringConverter()
        {
            // Subscribing to a static event keeps this instance reachable, so the finalizer that
            // unsubscribes is not reached while the subscription lives.
            ResourcesProvider.Modified += OnCultureChanged;
        }

        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for null or any non-DateTime value.
            var datetime = (DateTime)value;
            // MinValue and MaxValue act as "no date" markers and are shown as unknown before any
            // time zone conversion.
            if(datetime == DateTime.MinValue || datetime == DateTime.MaxValue)
            {
                return ResourcesProvider.GetString("STR_UNKNOWN");
            }
            if (ConvertToLocal)
            {
                datetime = datetime.ToLocalTime();
            }

            // Only the date parts are compared, so 23:59 yesterday and 00:01 today fall on
            // different days.
            var isToday = DateTime.Today == datetime.Date;
            if (isToday)
            {
                return TodayText;
            }
            // Exactly one day between midnights; for example, today 2 March and a value on 1 March
            // gives yesterday, a value on 28 February gives the long date.
            var isYesterday = DateTime.Today - datetime.Date == TimeSpan.FromDays(1);
            if (isYesterday)
            {
                return YesterdayText;
            }
            else
            {
                // Uses the app's resource culture for the long date, not the culture argument
                // passed by the binding.
                return datetime.ToString("D", ResourcesProvider.CurrentCulture);
            }
            
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            TodayText = ResourcesProvider.GetString("STR_TODAY");
            YesterdayText = ResourcesProvider.GetString("STR_YESTERDAY");
        }

        ~RelativeDateToStringConverter()
        {
            ResourcesProvider.Modified -= OnCultureChanged;
        }
    }
}
