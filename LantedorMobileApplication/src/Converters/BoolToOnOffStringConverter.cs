/*
 * Converts a bool to the resource string for the ON or OFF label and back, looking both strings up
 * again on every call.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using System;
using System.Text;

namespace Lantedor.Mobile.Application.Converters
{
    public sealed class BoolToOnOffStringConverter : ValueConverter<bool, string>
    {
        public override string Convert(bool value)
        {
            return value ? ResourcesProvider.GetString(ResourceTextID.STE_LABEL_ON) : ResourcesProvider.GetString(ResourceTextID.STE_LABEL_OFF);
        }

        public override bool ConvertBack(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value == ResourcesProvider.GetString(ResourceTextID.STE_LABEL_ON))
                {
                    return true;
                }

                if (value == ResourcesProvider.GetString(ResourceTextID.STE_LABEL_OFF))
                {
                    return false;
                }
            }

            // Null, empty and unmatched strings all convert back to false, the same result as the
            // OFF label.
            return false;
        }
    }
}
