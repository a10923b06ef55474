/*
 * Reports whether EntityToIconConverter produces an icon for the bound value, giving a boolean
 * suitable for visibility bindings.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Windows.Controls.Converters;

namespace Lantedor.Mobile.MissionControl.Converters
{
    public class EntityIconToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new converter is created on every call, and all arguments are passed through
            // unchanged.
            var entityToIconConverter = new EntityToIconConverter();
            var icon = entityToIconConverter.Convert(value, targetType, parameter, culture);
            return icon != null;
        }
    }
}
