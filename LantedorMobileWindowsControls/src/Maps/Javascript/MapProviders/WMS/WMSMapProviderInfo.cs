/*
 * Describes a WMS provider. It stores a service URL and a list of map servers. GetOptionsAsync
 * returns them as WMSMapProviderOptions in an already completed task, with one layer per server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.WMS
{
    public class WMSMapProviderInfo : MapProviderInfo
    {
        private string _url { get; set; }
        private IList<IMapServer> _mapServers { get; set; }

        public override MapProviderType Type { get; } = MapProviderType.WMS;

        public WMSMapProviderInfo(Guid id, string url, IList<IMapServer> mapServers) : base(id)
        {
            _url = url;
            _mapServers = mapServers;
        }

        public override Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters)
        {
            // The layer list is rebuilt from _mapServers on every call, in list order, and keeps
            // duplicate names. A null list makes Select throw here.
            return Task.FromResult<IMapProviderOptions>(new WMSMapProviderOptions
            {
                Url = _url,
                Layers = _mapServers.Select(mapServer => mapServer.Name).ToList()
            });
        }
    }
}
