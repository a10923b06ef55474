using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Lantedor.Workspace.Components.Maps.Xml
{
    /// <summary>
    /// A polygon, rectangle, ellipse or area as held in a map object's XML data: its points
    /// (a rectangle or an ellipse gives two corners of its bounds) and its look.
    /// </summary>
    [XmlRoot("ShapeItem")]
    public sealed class XmlShapeMapObject : XmlMapObject
    {
        [XmlElement("Background")]
        public MediaColor Background { get; set; }

        [XmlElement("BorderColor")]
        public MediaColor BorderColor { get; set; }

        [XmlElement("BorderThickness")]
        public double BorderThickness { get; set; }

        [XmlElement("IsPolyline")]
        public bool IsPolyline { get; set; }

        [XmlElement("Opacity")]
        public double Opacity { get; set; }

        [XmlArray("Points")]
        [XmlArrayItem("Point")]
        public List<GeoCoordinate> Points { get; set; } = new List<GeoCoordinate>();

        public static XmlShapeMapObject Read(string data)
        {
            using (var reader = new StringReader(data))
                return (XmlShapeMapObject)new XmlSerializer(typeof(XmlShapeMapObject)).Deserialize(reader);
        }
    }
}
