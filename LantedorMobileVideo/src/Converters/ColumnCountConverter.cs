/*
 * Picks a column count for a layout from a camera or tile count in three bands.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.Core.Converter;

namespace Lantedor.Mobile.Video.Converters
{
    public class ColumnCountConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is parsed from its text form, so an int or a numeric string both work.
            // Unparseable text gives 1. Example: "6" falls in the 4 to 8 band and gives 2. Zero
            // and negative counts give 1.
            if (int.TryParse(value.ToString(), out int columnCount))
            {
                if (columnCount <= 3)
                    return 1;
                if (columnCount <= 8)
                    return 2;

                return 3;
            }

            return 1;
        }
    }
}
