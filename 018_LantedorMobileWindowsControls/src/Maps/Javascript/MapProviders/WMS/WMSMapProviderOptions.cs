using System.Collections.Generic;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.WMS
{
    public class WMSMapProviderOptions : IMapProviderOptions
    {
        public string Url { get; set; }

        public IList<string> Layers { get; set; }
    }
}
