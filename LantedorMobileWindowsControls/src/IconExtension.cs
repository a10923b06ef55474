/*
 * Markup extension for XAML that turns an Icons enum value into its icon source name or, by
 * default, a XAML character reference built from the icon's unicode text. ProvideValue calls
 * GetIcon with the Source and ToXamlUnicode properties, and code outside XAML can call GetIcon
 * directly.
 */
using System;
using Lantedor.Attributes;
using Lantedor.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls
{
    [ContentProperty(nameof(Source))]
    public sealed class IconExtension : IMarkupExtension
    {
        public bool ToXamlUnicode { get; set; } = true;

        private Icons _source;

        public Lantedor.Enums.Icons Source
        {
            get => _source; set => _source = value;
        }

        public IconExtension()
        {
        }

        public IconExtension(Lantedor.Enums.Icons source)
        {
            _source = source;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetIcon(_source, ToXamlUnicode);
        }

        public static string GetIcon(Lantedor.Enums.Icons source, bool toXamlUnicode = true)
        {
            // None yields null instead of an icon string.
            if (source == Icons.None) return null;
            
            var iconSource = source.GetAttributeValue<IconSourceAttribute, string>(att => att.Name);

            // A value other than None without a named IconSourceAttribute throws here.
            if (string.IsNullOrEmpty(iconSource)) 
                throw new ArgumentException("Icon without IconSource set ! This should never happen !");
            if (toXamlUnicode)
            {
                return LantedorIconCollection.GetIconUnicode(iconSource).ToString().Replace("\\u", "&#x");
            }

            return iconSource;
        }
    }
}
