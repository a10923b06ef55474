/*
 * Shows Language values by their description strings and converts back by scanning every enum
 * value for an equal description.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Resources;

namespace Lantedor.Mobile.Application.Converters
{
    public sealed class LanguageEnumToStringConverter : ValueConverter<Language, string>
    {
        public override string Convert(Language value)
        {
            return value.ToDescriptionString();
        }

        public override Language ConvertBack(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                foreach (var entry in EnumExtensions.GetValues<Language>())
                {
                    if (value == LanguageExtensions.ToDescriptionString(entry))
                    {
                        return entry;
                    }
                }
            }
            // Null, empty or unmatched text defaults to English; if two values share a
            // description, the first one in enum order wins.
            return Language.English;
        }
    }
}
