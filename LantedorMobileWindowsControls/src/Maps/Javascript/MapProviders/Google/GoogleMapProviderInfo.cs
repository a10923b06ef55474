/*
 * Declares the Google provider type on top of the geo provider base and turns off the map's
 * attribution control when the provider options are applied.
 */
using System;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Google
{
    public class GoogleMapProviderInfo : Geo.GeoMapProviderInfo
    {
        #region Fields

        private static readonly string _urlFormatServer = "mt";
        private static readonly string _urlFormatRequest = "vt";
        /// <summary>
        /// Indexes 0 to 6 stand for server prefix, server number, request path, layer, language,
        /// host and key. The doubled braces format to literal {x}, {y} and {z}, which the tile
        /// layer fills in later.
        /// </summary>
        private static readonly string _urlFormat = "http://{0}{1}.{5}/{2}/lyrs={3}&hl={4}&x={{x}}&y={{y}}&z={{z}}&key={6}";

        private string _language = "en";
        private string _server = "google.com";
        private string _serverNum = "1";
        protected string _apiKey;
        private string _url;

        #endregion

        /// <summary>
        /// Virtual, so a derived provider can supply another tile version string.
        /// </summary>
        protected virtual string Version { get => "m@249000000"; }

        public override MapProviderType Type { get; } = MapProviderType.Google;

        public GoogleMapProviderInfo(Guid id, string apiKey) : base(id, apiKey)
        {

        }

        /// <summary>
        /// Only the Leaflet options change; mapProviderOptions is left as passed in.
        /// </summary>
        public override void ApplyProviderSpecificMapOptions(ref MapOptions leafletMapOptions, ref IMapProviderOptions mapProviderOptions)
        {
            // Google map tiles don't need attribution control
            leafletMapOptions.AttributionControl = false;
        }
    }
}
