/*
 * Describes a custom tile source by its id and a fixed URL, and hands that URL to the map as
 * provider options.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Image;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Custom
{
    public class CustomMapProviderInfo : MapProviderInfo
    {
        public override MapProviderType Type { get; } = MapProviderType.Custom;

        private string _url { get; set; }

        public CustomMapProviderInfo(Guid id, string url) : base(id)
        {
            _url = url;
        }

        /// <summary>
        /// Builds new options on each call and returns them as an already completed task; the
        /// parameters argument is not read.
        /// </summary>
        public override Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters)
        {
            return Task.FromResult((IMapProviderOptions)new CustomMapProviderOptions
            {
                Url = _url
            });
        }
    }
}
