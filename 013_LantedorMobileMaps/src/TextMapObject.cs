using Lantedor.Mobile.Interfaces.Maps;
using Xamarin.Forms;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Maps
{
    /// <summary>
    /// Text label map object; it only holds the layout and font values that TextMapObjectView
    /// copies.
    /// </summary>
    internal class TextMapObject : EntityMapObject, ITextMapObject
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public Color Background { get; set; }

        public Color BorderColor { get; set; }

        public Thickness BorderThickness { get; set; }

        public double Opacity { get; set; }

        public string FontFamily { get; set; }

        public bool FontIsBold { get; set; }

        public bool FontIsItalic { get; set; }

        public bool FontIsUnderline { get; set; }

        public double FontSize { get; set; }

        public Color Foreground { get; set; }

        public string Text { get; set; }

        public string TextAlignment { get; set; }

        public bool IsShadowDisplayed { get; set; }
    }
}
