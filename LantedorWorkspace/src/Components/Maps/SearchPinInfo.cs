using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The pin that marks a search result: a map object, or a place with a title.
    /// </summary>
    public sealed class SearchPinInfo
    {
        public SearchPinInfo(GeoCoordinate location, string title, string address = null)
        {
            Location = location;
            Title = title;
            Address = address;
        }

        public SearchPinInfo(IMapObject mapObject)
            : this(new GeoCoordinate(mapObject.Latitude, mapObject.Longitude), null)
        {
            MapObject = mapObject;
        }

        public IMapObject MapObject { get; }

        public GeoCoordinate Location { get; }

        public string Title { get; }

        public string Address { get; }
    }
}
