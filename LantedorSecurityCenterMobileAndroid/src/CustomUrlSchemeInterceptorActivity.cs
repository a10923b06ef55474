/*
 * Receives browser VIEW intents that use the app's custom URL scheme, passes the redirect URI to
 * ActivityMediator, then closes itself, so it only relays the redirect and shows no content of its
 * own.
 */
using System;

using Lantedor.Mobile.Core.OpenID;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using IdentityModel.OidcClient.Browser;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lantedor.SecurityCenterMobile.Android
{
    [Activity(Label = "CustomUrlSchemeInterceptorActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "com.lantedor.platformmobile")]
    public class CustomUrlSchemeInterceptorActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Uri uri_android = new Uri(Intent.Data.ToString());

            // Load redirectURI page
            ActivityMediator.Instance.Send(uri_android.AbsoluteUri);

            Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // Finishing right after the send takes this relay activity off the back stack again.
            Finish();
        }
    }
}
