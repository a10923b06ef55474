using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Maps.Services
{
    /// <summary>
    /// The area a map view (the default view or a preset) shows, in the map's own coordinates.
    /// </summary>
    public static class DefaultViewExtensions
    {
        /// <summary>
        /// Geographic bounds on a georeferenced map, image bounds on any other.
        /// </summary>
        public static IBounds ToBounds(this IDefaultView defaultView, bool geoLocalized, string name = null)
        {
            var topLeft = new GeoCoordinate(defaultView.ViewArea.TopLeft.Latitude, defaultView.ViewArea.TopLeft.Longitude);
            var bottomRight = new GeoCoordinate(defaultView.ViewArea.BottomRight.Latitude, defaultView.ViewArea.BottomRight.Longitude);
            IBounds bounds = geoLocalized ? (IBounds)new GeoBounds(topLeft, bottomRight) : new ImageBounds(topLeft, bottomRight);
            bounds.Name = name;
            return bounds;
        }
    }
}
