/*
 * Answers the WebView's geolocation prompts by granting access only when the app already holds the
 * location permission. It checks the permission but never requests it.
 */
using Android.Webkit;
using Android.OS;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps.Leaflet
{
    public class LeafletWebClient : WebChromeClient
    {
        public async override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            bool valueToProvide;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
            valueToProvide = status == PermissionStatus.Granted;
            
            // Passing false means the decision is not retained, so each later prompt checks the
            // permission again.
            callback.Invoke(origin, valueToProvide, false);
        }
    }
}
