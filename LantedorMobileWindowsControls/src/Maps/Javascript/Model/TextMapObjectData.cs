/*
 * Map data for a text label. The constructor copies the text, size, opacity, font settings,
 * alignment and shadow flag from the view. It turns the background, border and text colors into
 * RGBA strings, which keep alpha, unlike the RGB strings used for shapes and entity markers.
 */
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal class TextMapObjectData : MapObjectData
    {
        public string Text { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public string Foreground { get; set; }
        public string BackgroundColor { get; set; }
        public string BackgroundOpacity { get; set; }
        public string BorderColor { get; set; }
        public double? BorderThickness { get; set; }
        public string FontFamily { get; set; }
        public double? FontSize { get; set; }
        public double? Size { get; set; }
        public bool? FontIsBold { get; set; }
        public bool? FontIsItalic { get; set; }
        public bool? FontIsUnderline { get; set; }
        public bool? IsShadowDisplayed { get; set; }
        public double? Opacity { get; set; }

        public string TextAlignment { get; set; }

        public TextMapObjectData(ITextMapObjectView mapObject) : base(mapObject.MapObject)
        {
            Text = mapObject.Text;
            Width = mapObject.Width;
            Height = mapObject.Height;
            BackgroundColor = mapObject.Background.ToRGBA();
            BorderColor = mapObject.BorderColor.ToRGBA();
            // Only the left side of the thickness is kept as a single number; for example, a
            // thickness of left 2 and top 4 gives 2.
            BorderThickness = mapObject.BorderThickness.Left;
            Opacity = mapObject.Opacity;
            // Text
            FontFamily = mapObject.FontFamily;
            FontIsBold = mapObject.FontIsBold;
            FontIsItalic = mapObject.FontIsItalic;
            FontIsUnderline = mapObject.FontIsUnderline;
            FontSize = mapObject.FontSize;
            Foreground = mapObject.Foreground.ToRGBA();
            Text = mapObject.Text;
            TextAlignment = mapObject.TextAlignment;
            // Low-level properties
            IsShadowDisplayed = mapObject.IsShadowDisplayed;
        }
    }
}
