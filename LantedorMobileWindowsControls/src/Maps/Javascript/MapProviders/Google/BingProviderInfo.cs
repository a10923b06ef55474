/*
 * Declares the Bing provider type on top of the geo provider base, passing the id and API key
 * through unchanged.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Google
{
    public class BingProviderInfo : Geo.GeoMapProviderInfo
    {
        public override MapProviderType Type { get; } = MapProviderType.Bing;

        public BingProviderInfo(Guid id, string apiKey) : base(id, apiKey)
        {

        }
    }
}
