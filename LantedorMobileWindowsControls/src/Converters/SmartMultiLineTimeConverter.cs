/*
 * Formats a timestamp after converting it to local time, using a shorter form the nearer it is to
 * today. Formatting is delegated to the ITimeFormatService resolved in the constructor. The
 * unknown and yesterday labels are held in static fields, which OnCultureChanged reloads when
 * ResourcesProvider raises Modified. Conversion is one-way, and ConvertBack throws.
 */
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public sealed class SmartMultiLineTimeConverter : IValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;
        private static string UnknownText = ResourcesProvider.GetString("STR_UNKNOWN");
        private static string YesterdayText = ResourcesProvider.GetString("STR_YESTERDAY");

        public SmartMultiLineTimeConverter()
        {
            ResourcesProvider.Modified += OnCultureChanged;
            _timeFormatService = this.GetService<ITimeFormatService>();
        }

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dateTime = (DateTime) value;
            // MinValue and MaxValue are treated as no value and show the unknown label. The cast
            // above throws for null or non-DateTime input.
            if (dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue)
            {
                return UnknownText;
            }
            dateTime = dateTime.ToLocalTime();
            if (dateTime.Date == DateTime.Today)
            {
                return _timeFormatService.ToTimeString(dateTime, true);
            }
            else if((DateTime.Today - dateTime.Date).Days == 1)
            {
                // Reached when the local date is exactly one calendar day before today; for
                // example, 23:50 yesterday gives the time, a space, then the yesterday label.
                return _timeFormatService.ToTimeString(dateTime, true) +" "+ YesterdayText;
            }
            else if(dateTime.Date.Year == DateTime.Now.Year)
            {
               // Earlier dates in the current year take this branch, and so do future dates in it,
               // because their day difference is negative. Only the second flag differs from the
               // branch below.
               return _timeFormatService.ToDateTimeString(dateTime, true, false, true); 
            }
            else
            {
               return _timeFormatService.ToDateTimeString(dateTime, true, true, true); 
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

		private void OnCultureChanged(object sender, EventArgs e)
        {
            UnknownText = ResourcesProvider.GetString("STR_UNKNOWN");
            YesterdayText = ResourcesProvider.GetString("STR_YESTERDAY");
        }

        ~SmartMultiLineTimeConverter()
        {
            ResourcesProvider.Modified -= OnCultureChanged;
        }

        #endregion
    }
}
