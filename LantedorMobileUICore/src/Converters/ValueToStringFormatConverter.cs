/*
 * Builds display text from a localized string looked up by the BodyResource key and the bound
 * value. With BodyIsStringFormat, the resource is the format and the value fills {0}. Otherwise a
 * non-empty StringFormat takes the resource as {0} and the value as {1}, or the value alone as {0}
 * when no key is set. A null value is formatted as empty text.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class ValueToStringFormatConverter : OneWayValueConverter
    {
        public string BodyResource { get; set; }

        public bool BodyIsStringFormat { get; set; }

        public string StringFormat { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (BodyIsStringFormat)
            {
                if (string.IsNullOrEmpty(BodyResource))
                {
                    return null;
                }

                return string.Format(ResourcesProvider.GetString(BodyResource), value ?? "");
            }
            else
            {
                if (!string.IsNullOrEmpty(StringFormat))
                {
                    if (string.IsNullOrEmpty(BodyResource))
                    {
                        return string.Format(StringFormat, value ?? "");
                    }

                    return string.Format(StringFormat, ResourcesProvider.GetString(BodyResource), value ?? "");

                }
            }

            // Reached when no format applies; the value is ignored and only the resource text is
            // returned.
            if (string.IsNullOrEmpty(BodyResource))
            {
                return null;
            }

            return ResourcesProvider.GetString(BodyResource);
        }
    }
}
