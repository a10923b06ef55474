/*
 * Carries the WMS server URL and layer names that WMSMapProviderInfo.GetOptionsAsync fills in.
 */
using System.Collections.Generic;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.WMS
{
    public class WMSMapProviderOptions : IMapProviderOptions
    {
        public string Url { get; set; }

        /// <summary>
        /// One name per map server, in list order.
        /// </summary>
        public IList<string> Layers { get; set; }
    }
}
