/*
 * Holds the API key and base map name that GeoMapProviderInfo.GetOptionsAsync passes on. The base
 * map is null for unlisted provider ids.
 */
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Geo
{
    public class GeoMapProviderOptions : IMapProviderOptions
    {
        public string ApiKey { get; set; }
        public string BaseMap { get; set; }

        public GeoMapProviderOptions(string apiKey, string basemap)
        {
            ApiKey = apiKey;
            BaseMap = basemap;
        }
    }
}
