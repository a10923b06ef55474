/*
 * Hosts a Leaflet page, loaded from the app's assets, in an Android WebView for LeafletMapControl
 * and runs JavaScript in it for the map engine. OnElementChanged creates the WebView once,
 * registers a JSBridge for calls from the page, and loads the page. When loading finishes,
 * JavascriptWebViewClient calls OnPageFinished. That hands this renderer to the engine found in
 * the element's BindingContext, starts map loading, and sizes the map div. Calls into the page go
 * through the ExecuteJavascript overloads. These build a call string and evaluate it on the main
 * thread, optionally chaining a then-script and returning the result to a callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.Content;
using Android.Webkit;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using WebView = Android.Webkit.WebView;
using IJSBridge = Lantedor.Mobile.Windows.Controls.Maps.Javascript.IJSBridge;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps.Leaflet
{
    public class LeafletMapRenderer : ViewRenderer<LeafletMapControl, WebView>, IJSHandler, global::Android.Views.View.IOnTouchListener
    {
        /// <summary>
        /// Name of the JavaScript global through which the page reaches JSBridge.
        /// </summary>
        private const string _bridgeKey = "jsBridge";
        private const string _jsPrefix = "javascript: ";
        private const string _URL = @"file:///android_asset/leaflet/index.html";

        private JavascriptWebViewClient _client;
        private readonly Context _context;
        
        /// <summary>
        /// Assigned only when the new element's BindingContext is an ILeafletMapEngine.
        /// </summary>
        public IJSBridge Bridge { get; private set; }

        public LeafletMapRenderer(Context context) : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Called by JavascriptWebViewClient after the page has loaded. The engine is given this
        /// handler and told to load the map only at this point, so its scripts run against a
        /// finished page.
        /// </summary>
        public void OnPageFinished()
        {
            if (null != Element)
            {
                if (Element.BindingContext is ILeafletMapEngine engine)
                {
                    engine.SetHandler(this);

                    engine.BeginLoadMap();
                }

                // Sizes the map div from the element's current width and height.
                UpdateMapSize();
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<LeafletMapControl> e)
        {
            base.OnElementChanged(e);

            // The WebView and its client are created only for the first element. Later element
            // changes reuse them.
            if (Control == null)
            {
                _client = new JavascriptWebViewClient(this);
                SetNativeControl(CreateWebView(_client));
            }

            // Removes the old bridge so the new one can be registered under the same key.
            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface(_bridgeKey);
            }

            if (e.NewElement != null)
            {
                if (Element.BindingContext is ILeafletMapEngine engine)
                {
                    Bridge = new JSBridge(engine.LeafletMapJSHandler);
                }
                // The page is loaded after the interface is added, because Android exposes an
                // injected object only from the next page load on.
                Control.AddJavascriptInterface((JSBridge)Bridge, _bridgeKey);
                Control.LoadUrl(_URL);
            }
        }

        /// <summary>
        /// Drops null parameters and joins the rest with ToString. For example, ("setZoom", [5,
        /// null, "'a'"]) becomes setZoom(5,'a'). Strings are not quoted here, so callers must pass
        /// ready-made JavaScript literals or JSON.
        /// </summary>
        public void ExecuteJavascript(string functionName, IEnumerable<object> parameters, Action<string> callback = null, string thenScript = null)
        {
            string jsonParameters = string.Join(",", parameters.Where(x => x != null).ToList());

            ExecuteJavascriptOnUiThread($"{functionName}({jsonParameters})", callback, thenScript);
        }

        public void ExecuteJavascript(string functionName, Action<string> callback = null, string thenScript = null)
        {
            ExecuteJavascriptOnUiThread($"{functionName}()", callback, thenScript);
        }

        /// <summary>
        /// Wraps the single parameter in a list. A null parameter is filtered out, which gives
        /// functionName().
        /// </summary>
        public void ExecuteJavascript(string functionName, object parameter = null, Action<string> callback = null, string thenScript = null)
        {
            ExecuteJavascript(functionName, new List<object> { parameter }, callback, thenScript);
        }

        /// <summary>
        /// Runs the content as it is, without building a function call.
        /// </summary>
        public void ExecuteRawJavascript(string content, Action<string> callback = null, string thenScript = null)
        {
            ExecuteJavascriptOnUiThread(content, callback, thenScript);
        }

        private string AppendThenScript(string script, string thenScript)
        {
            // For example, "f(1)" with thenScript "g()" gives "f(1).then(() => { g() })". This
            // only works when the script evaluates to a Promise. The doubled braces produce
            // literal braces in the interpolated string.
            return !string.IsNullOrEmpty(thenScript) ? $"{script}.then(() => {{ {thenScript} }})" : script;
        }

        /// <summary>
        /// Returns null when there is no callback, so EvaluateJavascript receives no result
        /// handler.
        /// </summary>
        private JavascriptResultHandler CreateJavascriptResultHandler(Action<string> callback)
        {
            if (callback == null)
            {
                return null;
            }
            return new JavascriptResultHandler(callback);
        }

        private WebView CreateWebView(WebViewClient webClient)
        {
            var webView = new WebView(_context);
            webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.SetSupportZoom(false);
            webView.Settings.SetGeolocationEnabled(true);

            //let gestures pass through to the native control
            webView.SetScrollContainer(false);
            webView.SetOnTouchListener(this);
            webView.HorizontalScrollBarEnabled = false;
            webView.VerticalScrollBarEnabled = false;
            // A scale of 0 leaves the initial zoom at the WebView default.
            webView.SetInitialScale(0);

            webView.Settings.CacheMode = CacheModes.NoCache;

            // The chrome client answers geolocation prompts. The view client reports page
            // completion and handles SSL errors.
            webView.SetWebChromeClient(new LeafletWebClient());
            webView.SetWebViewClient(webClient);

            return webView;
        }

        /// <summary>
        /// Posts to the main thread, where WebView calls must run. If the WebView is already gone,
        /// nothing runs. Exceptions are written to the console.
        /// </summary>
        private void ExecuteJavascriptOnUiThread(string script, Action<string> callback = null, string thenScript = null)
        {
            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                try
                {
                    // The "javascript: " prefix is added before any then-script is appended.
                    var javascript = _jsPrefix + AppendThenScript(script, thenScript);

                    Control?.EvaluateJavascript(javascript, CreateJavascriptResultHandler(callback));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception occurred while trying to execute javascript code in the webview: " + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Resets the WebView's scroll to the origin on each touch. Returning false leaves the
        /// event unconsumed, so the page still receives it.
        /// </summary>
        public bool OnTouch(global::Android.Views.View v, MotionEvent e)
        {
            Control.ScrollX = 0;
            Control.ScrollY = 0;
            return false;
        }

        public void UpdateMapSize()
        {
            // Sizes are truncated to whole pixels. For example, a height of 412.7 becomes 412px.
            ExecuteJavascriptOnUiThread($"document.getElementById('map').style=\"height:{(int)Element.Height}px;width:{(int)Element.Width}px;\";");
        }
        /// <summary>
        /// Returns an empty string for anything that is not a Bitmap. Otherwise it returns the
        /// bitmap as base64 PNG. PNG is lossless, so the quality value of 0 does not lower quality.
        /// </summary>
        public string ConvertImageToBase64(object image)
        {
            if (!(image is Bitmap bitmap))
            {
                return "";
            }

            byte[] imageBuffer;

            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
                imageBuffer = stream.ToArray();
            }
            return Convert.ToBase64String(imageBuffer);
        }
    }
}
