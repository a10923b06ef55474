/*
 * Receives calls from the Leaflet map page in the WebView and forwards them as events on an
 * ILeafletMapJSHandler. Each public method is exported under the name the page's JavaScript calls
 * on the object that LeafletMapRenderer registers under "jsBridge". String arguments are parsed
 * with JSBridgeHelper before the handler's delegates are invoked. Android runs JavascriptInterface
 * methods on a background thread. Only InvokeProviderLoaded is moved to the main thread here, so
 * the other events are raised off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Webkit;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript;
using Java.Interop;
using Xamarin.Forms;

using IJSBridge = Lantedor.Mobile.Windows.Controls.Maps.Javascript.IJSBridge;
using IJSHandler = Lantedor.Mobile.Windows.Controls.Maps.Javascript.IJSHandler;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps.Leaflet
{
    public class JSBridge : Java.Lang.Object, IJSBridge
    {
        private readonly ILeafletMapJSHandler _leafletMapJSHandler;
        /// <summary>
        /// Matches the "jsBridge" key used when the renderer registers this object, followed by a
        /// dot.
        /// </summary>
        public string Prefix { get { return "jsBridge."; } }

        public JSBridge(ILeafletMapJSHandler leafletMapJSHandler)
        {
            _leafletMapJSHandler = leafletMapJSHandler;
        }

        [JavascriptInterface]
        [Export("invokeClusterClicked")]
        public void InvokeClusterClicked(string ids)
        {
            // Takes a comma-separated list and keeps only the entries that parse as GUIDs. For
            // example, "<guid>,,abc" yields one id, because the empty entry and "abc" are skipped.
            var parsedIds = new List<Guid>();
            foreach(var strId in ids.Split(',', StringSplitOptions.None))
            {
                if(Guid.TryParse(strId, out var id))
                {
                    parsedIds.Add(id);
                }
            }
            // The event is not raised when no entry parsed.
            if(parsedIds.Any())
                _leafletMapJSHandler?.ClusterClicked?.Invoke(this, parsedIds);
        }

        [JavascriptInterface]
        [Export("invokeGeolocationTrackingChanged")]
        public void InvokeGeolocationTrackingChanged(string tracking)
        {
            _leafletMapJSHandler?.GeolocationTrackingChanged?.Invoke(this, JSBridgeHelper.GetBool(tracking));
        }

        [JavascriptInterface]
        [Export("invokeMarkerAdded")]
        public void InvokeMarkerAdded(string id)
        {
            var parsedId = JSBridgeHelper.GetId(id);
            _leafletMapJSHandler?.MarkerAdded?.Invoke(this, parsedId);
        }

        [JavascriptInterface]
        [Export("invokeLoaded")]
        public void InvokeLoaded()
        {
            // This event carries no arguments, so null is passed.
            _leafletMapJSHandler?.Loaded?.Invoke(this, null);
        }

        [JavascriptInterface]
        [Export("invokeViewChangedCallback")]
        public void InvokeViewChangedCallback(string bboxCoordinates)
        {
            var bounds = JSBridgeHelper.GetBoundsFromBox(bboxCoordinates);
            _leafletMapJSHandler?.ViewChanged?.Invoke(this, bounds);
        }

        [JavascriptInterface]
        [Export("invokeMapObjectViewSelected")]
        public void InvokeMapObjectViewSelected(string id)
        {
            var parsedId = JSBridgeHelper.GetId(id);
            _leafletMapJSHandler?.MapObjectViewSelected?.Invoke(this, parsedId);
        }

        [JavascriptInterface]
        [Export("invokeProviderLoaded")]
        public void InvokeProviderLoaded()
        {
            // Runs the provider-loaded call on the main thread rather than on the WebView's bridge
            // thread.
            RunOnUIThread(() =>
            {
                _leafletMapJSHandler?.InvokeProviderLoaded();
            });
        }

        /// <summary>
        /// Posts the action to the main thread. Any exception it throws is written to the console
        /// instead of escaping the dispatch.
        /// </summary>
        private void RunOnUIThread(Action action)
        {
            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Exception occured while trying to execute javascript code in the webview: " + ex.Message);
                }
            }));
        }
    }
}
