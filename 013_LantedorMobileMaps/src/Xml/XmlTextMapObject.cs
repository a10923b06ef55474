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
        /// Derived on each read and never written to XML. It throws if no Foreground element was
        /// read and MediaForeground is still null.
        /// </summary>
        [XmlIgnore]
        public Color Foreground => MediaForeground.ToColor();

        [XmlElement("Text")]
        public string Text { get; set; }

        [XmlElement("TextAlignment")]
        public string TextAlignment { get; set; }

        /// <summary>
        /// The element name must match the saved XML exactly, or this flag reads as false.
        /// </summary>
        [XmlElement("IsShadowDisplaywed")]
        public bool IsShadowDisplayed { get; set; }
        #endregion

        #region Constructors

        #endregion

        #region Structures

        /// <summary>
        /// The XML stores colour as four separate integer channel elements.
        /// </summary>
        public sealed class MediaColor
        {
            [XmlElement("A")]
            public int A { get; set; }

            [XmlElement("R")]
            public int R { get; set; }

            [XmlElement("G")]
            public int G { get; set; }

            [XmlElement("B")]
            public int B { get; set; }

            public Color ToColor()
            {
                // Channels are 0–255 integers scaled to 0–1. For example, A=255, R=255, G=0, B=0
                // gives opaque red.
                return Color.FromRgba(R, G, B, A);
            }
        }

        #endregion
    }
}
