using System.Drawing;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// What the icon of a datum holds: a font icon name (or an expression giving one) or an image.
    /// </summary>
    public enum IconType
    {
        FontName,
        Image
    }

    /// <summary>
    /// The icon of a datum with its colours.
    /// </summary>
    public class DatumIcon
    {
        public object Icon { get; }

        public IconType IconType { get; }

        public Color Background { get; }

        public Color Foreground { get; }

        public DatumIcon(object icon, IconType iconType, Color background, Color foreground)
        {
            Icon = icon;
            IconType = iconType;
            Background = background;
            Foreground = foreground;
        }
    }
}
