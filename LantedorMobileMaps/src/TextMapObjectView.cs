/*
 * Displays a text map object by copying its size, border, font, colours, text, alignment and
 * shadow into read-only properties when the view is constructed. Only Background can change later,
 * and an overriding tint colour takes precedence over it.
 */
using Lantedor.Workspace.Components.Maps;
using Lantedor.Mobile.Interfaces.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps
{
    public sealed class TextMapObjectView : EntityMapObjectViewBase<IEntityMapObject>, ITextMapObjectView
    {
        private Color _background;

        public double Width { get; }
        public double Height { get; }
        
        /// <summary>
        /// OverridenTintColor, when it is set, is returned in place of the stored background.
        /// </summary>
        public Color Background
        {
            get
            {
                if (OverridenTintColor.HasValue)
                {
                    return OverridenTintColor.Value;
                }
                else
                {
                    return _background;
                }
            }
            // Setting the background always calls OnUpdated, even when the colour is unchanged.
            set
            {
                _background = value;
                OnUpdated();
            }
        }
        public Color BorderColor { get; }
        public Thickness BorderThickness { get; }
        public double Opacity { get; }
        public string FontFamily { get; }
        public bool FontIsBold { get; }
        public bool FontIsItalic { get; }
        public bool FontIsUnderline { get; }
        public double FontSize { get; }
        public Color Foreground { get; }
        public string Text { get; }
        public string TextAlignment { get; }
        public bool IsShadowDisplayed { get; }
        
        /// <summary>
        /// The base receives null when the text object is not also an IEntityMapObject. Background
        /// is assigned first, so the OnUpdated call it makes runs before the other properties have
        /// been copied.
        /// </summary>
        public TextMapObjectView(IMapService mapService, ITextMapObject mapObject)
            : base(mapService, mapObject as IEntityMapObject)
        {
            Background = mapObject.Background;
            Width = mapObject.Width;
            Height = mapObject.Height;
            BorderColor = mapObject.BorderColor;
            BorderThickness = mapObject.BorderThickness;
            Opacity = mapObject.Opacity;
            FontFamily = mapObject.FontFamily;
            FontIsBold = mapObject.FontIsBold;
            FontIsItalic = mapObject.FontIsItalic;
            FontIsUnderline = mapObject.FontIsUnderline;
            FontSize = mapObject.FontSize;
            Foreground = mapObject.Foreground;
            Text = mapObject.Text;
            TextAlignment = mapObject.TextAlignment;
            IsShadowDisplayed = mapObject.IsShadowDisplayed;
        }
    }
}
