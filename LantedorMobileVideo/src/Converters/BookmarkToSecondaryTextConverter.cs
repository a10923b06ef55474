/*
 * Turns a CameraEventResultItem into a one-line caption: the camera name, the word "at", and the
 * event timestamp formatted by an ITimeFormatService. Any other value gives an empty string.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Video.Pages;
using Lantedor.Mobile.Windows.Controls.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public sealed class BookmarkToSecondaryTextConverter : OneWayValueConverter
    {
        private readonly ITimeFormatService _timeFormatService;

        public BookmarkToSecondaryTextConverter()
        {
            // The service is resolved once per converter instance, so every Convert call on this
            // instance reuses it.
            _timeFormatService = this.GetService<ITimeFormatService>();
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CameraEventResultItem bookmark)
            {
                // The boolean flags go to the time service unchanged, along with the binding
                // culture.
                return bookmark.CameraName + " at " + _timeFormatService.ToTimeString(bookmark.Timestamp, true, false, false, culture);
            }

            return string.Empty;
        }
    }
}
