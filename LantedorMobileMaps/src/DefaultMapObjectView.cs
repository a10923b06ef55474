/*
 * Holds the map service and map object given to its constructor, together with a tint colour that
 * can be read and set; the other display properties can only be read.
 */
using Lantedor.Resources;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps
{
    public sealed class DefaultMapObjectView
    {
        private Color _tintColor;

        public string Description { get; }
        public BufferedImage Icon { get; }
        public IMapObject MapObject { get; }

        private IMapService MapService { get; }

        public string Name { get; }

        /// <summary>
        /// The colour is stored as given and nothing else changes when it is set.
        /// </summary>
        public Color TintColor
        {
            get
            {
                return _tintColor;
            }

            set
            {
                _tintColor = value;
            }
        }

        /// <summary>
        /// The service is kept in a private property, while the map object is exposed publicly.
        /// </summary>
        public DefaultMapObjectView(IMapService mapService, IMapObject mapObject)
        {
            MapService = mapService;
            MapObject = mapObject;
        }
    }
}
