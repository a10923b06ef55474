/*
 * Describes a map provider that needs an API key and a base map name. The constructor stores the
 * key and turns the provider id into a base map string once. GetOptionsAsync then packs both into
 * a GeoMapProviderOptions as an already completed task. IsValid depends only on the key being
 * non-empty.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Geo
{
    public class GeoMapProviderInfo : MapProviderInfo
    {
        protected string apiKey;

        private string _baseMap;

        public override bool IsValid => !string.IsNullOrEmpty(apiKey);

        public GeoMapProviderInfo(Guid id, string apiKey) : base(id)
        {
            this.apiKey = apiKey;
            _baseMap = GetBasemap(id);
        }

        public override Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters)
        {
            return Task.FromResult<IMapProviderOptions>(new GeoMapProviderOptions(apiKey, _baseMap));
        }

        /// <summary>
        /// Matches the id against five known providers; for example, the Google id gives "Roadmap".
        /// Any other id returns null, so the options then carry a null BaseMap.
        /// </summary>
        private string GetBasemap(Guid providerId)
        {
            if (providerId == Lantedor.Mobile.Interfaces.Maps.MapProviders.Bing)
                return "Road"; 
            else if (providerId == Lantedor.Mobile.Interfaces.Maps.MapProviders.BingHybrid)
                return "AerialWithLabels"; 
            else if (providerId == Lantedor.Mobile.Interfaces.Maps.MapProviders.BingSatellite)
                return "Aerial"; 
            else if (providerId == Lantedor.Mobile.Interfaces.Maps.MapProviders.Google)
                return "Roadmap"; 
            else if (providerId == Lantedor.Mobile.Interfaces.Maps.MapProviders.GoogleTerrain)
                return "Terrain";
            else
                return null;
        }
    }
}
