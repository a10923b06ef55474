/*
 * Marks a map provider as the Esri type and answers every options request at once with an empty
 * options object, whatever parameters are passed.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Esri
{
    /// <summary>
    /// The ArcGIS provider; it needs no key, so its options are empty.
    /// </summary>
    public class EsriMapProviderInfo : MapProviderInfo
    {
        public override MapProviderType Type { get; } = MapProviderType.Esri;

        public EsriMapProviderInfo(Guid id) : base(id)
        {
        }

        public override Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters)
        {
            // Task.FromResult gives an already completed task, so callers get a fresh empty
            // options instance on each call without waiting.
            return Task.FromResult<IMapProviderOptions>(new EsriMapProviderOptions());
        }
    }

    public class EsriMapProviderOptions : IMapProviderOptions
    {
    }
}
