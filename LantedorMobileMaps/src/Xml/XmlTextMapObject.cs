/*
 * Describes a map text item as an XmlSerializer root element named TextItem, with its text, font,
 * border, opacity, alignment and shadow settings. The foreground is read as a MediaColor and
 * exposed as a Xamarin.Forms Color.
 */
using System.Xml.Serialization;
using Lantedor.Workspace.Components.Maps.Xml;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Xml
{

    [XmlRoot("TextItem")]
    public sealed class XmlTextMapObject : XmlMapObject
    {
        #region Properties

        [XmlElement("BorderColor")]
        public int BorderColor { get; set; }

        [XmlElement("BorderThickness")]
        public Thickness BorderThickness { get; set; }

        [XmlElement("Opacity")]
        public double Opacity { get; set; }

        [XmlElement("FontFamily")]
        public string FontFamily { get; set; }

        [XmlElement("FontIsBold")]
        public bool FontIsBold { get; set; }

        [XmlElement("FontIsItalic")]
        public bool FontIsItalic { get; set; }

        [XmlElement("TextDecorations")]
        public TextDecorationXml TextDecorations { get; set; }

        [XmlElement("FontSize")]
        public double FontSize { get; set; }

        [XmlElement("Foreground")]
        public MediaColor MediaForeground { get; set; }

        /// <summary>
        /// Not serialized, and converted anew from MediaForeground on every read, so changing
        /// MediaForeground is the only way to change it.
        /// </summary>
        [XmlIgnore]
        public Color Foreground => MediaForeground.ToColor();

        [XmlElement("Text")]
        public string Text { get; set; }

        /// <summary>
        /// Alignment is kept as a raw string, and nothing in this class parses it.
        /// </summary>
        [XmlElement("TextAlignment")]
        public string TextAlignment { get; set; }

        [XmlElement("IsShadowDisplaywed")]
        public bool IsShadowDisplayed { get; set; }
        #endregion

        #region Constructors

        #endregion
    }
}
