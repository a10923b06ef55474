/*
 * Geolocating map engine that exposes its Leaflet JavaScript handler, takes a JS handler through
 * SetHandler, and starts map loading.
 */
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript;

namespace Lantedor.Mobile.Windows.Controls.Interfaces
{
    public interface ILeafletMapEngine : IGeolocatingMapEngine
    {
        ILeafletMapJSHandler LeafletMapJSHandler { get; }
        void SetHandler(IJSHandler handler);
        void BeginLoadMap();
    }
}
