/*
 * Builds a text label map object by parsing the map object's XML data once and copying its border,
 * opacity, font, text, alignment and shadow values into settable properties. Width, Height and
 * Background are never read from the XML, so they keep their default values until something
 * assigns them.
 */
using System;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Maps.Xml;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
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
        /// <summary>
        /// Reads the layout and font values from the map object's XML data (a TextItem).
        /// </summary>
        public TextMapObject(Guid providerId, IMapObject mapObject, Guid? link) : base(providerId, mapObject, link ?? Guid.Empty)
        {
            // Data is read only here, so later changes to mapObject.Data do not reach these
            // properties.
            var xml = mapObject.Data.XmlDeserializeFromString<XmlTextMapObject>();
            // The XML color is cast to uint because Color.FromUint reads a packed ARGB value.
            BorderColor = Color.FromUint((uint)xml.BorderColor);
            BorderThickness = xml.BorderThickness;
            Opacity = xml.Opacity;
            FontFamily = xml.FontFamily;
            FontIsBold = xml.FontIsBold;
            FontIsItalic = xml.FontIsItalic;
            // A missing TextDecorations element gives false instead of throwing, and any location
            // other than Underline also gives false.
            FontIsUnderline = xml.TextDecorations?.Location == TextDecorationLocation.Underline;
            FontSize = xml.FontSize;
            Foreground = xml.Foreground;
            Text = xml.Text;
            TextAlignment = xml.TextAlignment;
            IsShadowDisplayed = xml.IsShadowDisplayed;
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 unless assigned.
        /// </summary>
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
