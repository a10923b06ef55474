/*
 * Reads a colour's alpha, red, green and blue elements from shape XML and turns them into a
 * Xamarin.Forms colour.
 */
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps.Xml
{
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
            // Each channel runs from 0 to 255, so A=255, R=255, G=0 and B=0 gives opaque red.
            return Color.FromRgba(R, G, B, A);
        }
    }
}
