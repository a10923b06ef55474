/*
 * Parses the value's text into an Enums.Icons member and returns IconExtension.GetIcon for it with
 * true, or null when parsing fails.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public sealed class EnumToIconConverter : OneWayValueConverter
    {
        #region Method
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumToParse = value.ToString();
            Enums.Icons iconEnum;
            // TryParse is case-sensitive here and also accepts numeric text.
            if (Enum.TryParse(enumToParse, out iconEnum))
            {
                return IconExtension.GetIcon(iconEnum, true);
            }
            return null;
        }
        #endregion
    }
}
