using Lantedor.Enums;

namespace Lantedor.Mobile.Windows.Controls
{
    /// <summary>
    /// The glyph of an icon, read from the icon itself.
    /// </summary>
    public static class IconsExtensions
    {
        public static string GetIcon(this Icons icon, bool toXamlUnicode = true)
        {
            return IconExtension.GetIcon(icon, toXamlUnicode);
        }
    }
}
