/*
 * Converts between enum values and display text. Convert hands any Enum to the ToText extension
 * and passes other values through unchanged. ConvertBack maps text to an enum member only when
 * ConvertBackUsingDescriptionAttribute is set, by scanning the target enum's public fields.
 */
using Lantedor.Mobile.Core.Extensions;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class EnumToStringConverter : IValueConverter
    {
        /// <summary>
        /// Indicate to use the stringValue or the Description value when converting back to enum 
        /// </summary>
        public bool ConvertBackUsingDescriptionAttribute
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum myEnum = value as Enum;
            if (myEnum != null)
            {
                return myEnum.ToText();
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without the flag the value comes back unchanged, so binding text back yields a
            // string, not an enum.
            if (ConvertBackUsingDescriptionAttribute)
            {
                if (!targetType.IsEnum)
                    return null;

                foreach (FieldInfo fi in targetType.GetFields())
                {
                    DescriptionAttribute dna =
                        Attribute.GetCustomAttribute(fi,
                        typeof(DescriptionAttribute)) as DescriptionAttribute;

                    // A field's Description text is matched when it has one, and its name only
                    // when it has none, so a described field is never found by its name; the first
                    // match wins.
                    if (dna != null)
                    {
                        if (dna.Description == (string)value)
                            return fi.GetValue(null);
                    }
                    else
                    {
                        if (fi.Name == (string)value)
                            return fi.GetValue(null);
                    }
                }

                Console.WriteLine(string.Format("Could not find Enum of type {0} with the provided description", targetType, value));
                // A non-enum target type or text with no matching field both yield null.
                return null;
            }
            else return value;
        }
    }
}
