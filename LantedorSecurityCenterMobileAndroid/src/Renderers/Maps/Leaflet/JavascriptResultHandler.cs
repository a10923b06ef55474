/*
 * Adapts the WebView's EvaluateJavascript result callback to an Action<string>, passing the result
 * as text.
 */
using System;

using Android.Webkit;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps.Leaflet
{
    public class JavascriptResultHandler : Java.Lang.Object, IValueCallback
    {
        private Action<string>? _callback;

        public JavascriptResultHandler(Action<string> callback)
        {
            _callback = callback;
        }

        public void OnReceiveValue(Java.Lang.Object result)
        {
            // EvaluateJavascript returns JSON, so a string result arrives quoted. For example,
            // "abc" in quotes becomes abc. All leading and trailing quote characters are removed.
            _callback?.Invoke(Convert.ToString(result).Trim('"'));
        }
    }
}
