/*
 * Base shape of a map item that is serialized with camel-cased names and sent to the map. The
 * IMapObject constructor copies the id, link, position, rotation and type as text or numbers and
 * clears the name. It makes the item selectable only when the link text is not blank.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public abstract class MapObjectData
    {
        public string Id { get; set; }

        public double Latitude { get; set; }

        public string Link { get; set; }

        public double Longitude { get; set; }

        public string Name { get; set; }

        public double Rotation { get; set; }

        public string Type { get; set; }

        public bool Selectable { get; set; }

        public MapObjectData()
        {
        }

        public MapObjectData(IMapObject mapObject)
        {
            Id = mapObject.GuidValue.ToString();
            Name = string.Empty;
            Link = mapObject.Link.ToString();
            Latitude = mapObject.Latitude;
            Longitude = mapObject.Longitude;
            Rotation = mapObject.Rotation;
            Type = mapObject.Type.ToString();

            if (!string.IsNullOrWhiteSpace(Link))
                Selectable = true;
        }
    }
}
