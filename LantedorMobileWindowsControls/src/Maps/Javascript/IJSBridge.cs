/*
 * Set of Invoke callbacks that take string arguments such as ids and a tracking value, plus a
 * Prefix string.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public interface IJSBridge
    {
        string Prefix { get; }
        void InvokeProviderLoaded();
        void InvokeMapObjectViewSelected(string id);
        void InvokeLoaded();
        void InvokeMarkerAdded(string id);
        void InvokeGeolocationTrackingChanged(string tracking);
        void InvokeClusterClicked(string ids);
    }
}
