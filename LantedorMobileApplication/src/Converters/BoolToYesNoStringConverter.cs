/*
 * Converts a bool to the resource string for YES or NO and back, comparing against strings looked
 * up again on each call.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using System;
using System.Text;

namespace Lantedor.Mobile.Application.Converters
{
    public sealed class BoolToYesNoStringConverter : ValueConverter<bool , string>
    {
        public override string Convert(bool value)
        {
            return value ? ResourcesProvider.GetString(ResourceTextID.STR_YES) : ResourcesProvider.GetString(ResourceTextID.STR_NO); 
        }

        public override bool ConvertBack(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value == ResourcesProvider.GetString(ResourceTextID.STR_YES))
                {
                    return true;
                }

                if (value == ResourcesProvider.GetString(ResourceTextID.STR_NO))
                {
                    return false;
                }
            }

            // Any string other than the YES text converts back to false, including null, empty,
            // the NO text, or an ON label.
            return false;
        }
    }
}
