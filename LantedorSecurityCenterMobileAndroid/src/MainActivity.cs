/*
 * Is the launcher activity that boots the Forms app on Android. It sets up the platform libraries,
 * records the display size, loads AndroidApp with an initializer that registers the native
 * services, and applies managed app restrictions to the persistent settings. MessagingCenter
 * subscriptions let shared code change orientation, status bar colour and full-screen mode, or
 * kill the process. A restrictions receiver is registered while the activity is resumed and
 * removed when it pauses. Back presses and permission results are forwarded to AndroidApp and to
 * the permission libraries.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Android.Renderers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.SecurityCenterMobile.Android.Browsers;
using Lantedor.SecurityCenterMobile.Android.Renderers;
using Lantedor.SecurityCenterMobile.Android.Services;
using Lantedor.Resources;

using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Toasts;

using Prism;

using Rg.Plugins.Popup;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using IBrowser = IdentityModel.OidcClient.Browser.IBrowser;

namespace Lantedor.SecurityCenterMobile.Android
{
    /// <summary>
    /// Splash theme, portrait start and SingleTop launch; the listed configuration changes are
    /// handled in place instead of recreating the activity.
    /// </summary>
    [Activity(Theme = "@style/splashscreen", MainLauncher = true, ConfigurationChanges = ConfigChanges.Navigation | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.UiMode | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize | ConfigChanges.Density,
        ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop, ResizeableActivity = true)]
    public sealed class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
#pragma warning disable SA1310 // Field names should not contain underscore
        public const string TAG = nameof(MainActivity);
#pragma warning restore SA1310 // Field names should not contain underscore

        /// <summary>
        /// Created at the end of OnCreate and registered only between OnResume and OnPause.
        /// </summary>
        private RestrictionsChangedBroadcastReceiver _broadcastReceiver;

        /// <summary>
        /// Gets MainWindow of activity
        /// </summary>
        public static Window MainWindow { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the splash theme is in place before the Forms activity
            // builds its views.
            SetTheme(Resource.Style.ThemeSplashscreen);
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // Only logs each extra as a string for debugging; non-string extras show as null.
            if (Intent.Extras != null)
            {
                foreach (string key in Intent.Extras.KeySet())
                {
                    string value = Intent.Extras.GetString(key);
                    Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                }
            }

            MainWindow = Window;
            global::Lantedor.Mobile.UI.Android.UI.Init(this, savedInstanceState);
            global::Xamarin.FormsMaps.Init(this, savedInstanceState);

            ExtendedStreetViewRenderer.Bundle = savedInstanceState;
            // Makes this activity the current one right away; MainApplication's lifecycle
            // callbacks keep it updated afterwards.
            CrossCurrentActivity.Current.Activity = this;
            Popup.Init(this, savedInstanceState);

            DependencyService.Register<ToastNotification>();
            ToastNotification.Init(this);

            // Restricting app orientation initial state
            this.RequestedOrientation = ScreenOrientation.Portrait;

            // Subscribing before LoadApplication means messages sent while the app starts up
            // already reach these handlers.
            SubscribeMessagingCenter();

            // Initializing Device Metrics Service in the Shared Project
            DeviceMetricsService.Instance.DeviceDensity = Resources.DisplayMetrics.Density;
            // Sizes are stored in density-independent units, e.g. 1920 pixels at density 3.0 gives
            // a height of 640.
            DeviceMetricsService.Instance.DeviceHeight = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            DeviceMetricsService.Instance.DeviceWidth = Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density;

            // Prism runs AndroidInitializer's registrations inside the base constructor, so
            // AndroidApp's constructor can already resolve the toast and settings services.
            LoadApplication(new AndroidApp(new AndroidInitializer()));

            // The result is not used; a non-resolvable error finishes this activity.
            IsPlayServicesAvailable();

            // False picks the logged-off "BackgroundColor" for the status bar at start.
            ResetThreatLevelRequested(false);

            // The fingerprint plugin asks for the current activity each time it needs one, so it
            // follows activity changes.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);

            // Managed restrictions present at start are read here; later changes arrive through
            // the receiver created below, which repeats the same steps.
            RestrictionsManager restrictionsManager = (RestrictionsManager)GetSystemService(RestrictionsService);
            global::Android.OS.Bundle appRestrictions = restrictionsManager.ApplicationRestrictions;
            var persistantSettingsService = (IPersistentSettingsService)Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IPersistentSettingsService));
            persistantSettingsService?.ReadEnforcedSettings(appRestrictions.ToDictionary());
            _broadcastReceiver = new RestrictionsChangedBroadcastReceiver();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Matches the registration made in OnResume, which always runs before OnPause.
            UnregisterReceiver(_broadcastReceiver);
        }

        protected override void OnResume()
        {
            base.OnResume();
            RegisterReceiver(_broadcastReceiver, new IntentFilter("android.intent.action.APPLICATION_RESTRICTIONS_CHANGED"));
        }

        /// <summary>
        /// Orientation: a landscape-capable view model sets Unspecified so the system may rotate,
        /// otherwise portrait is forced; "AppCloseRequest" kills this process at once.
        /// </summary>
        private void SubscribeMessagingCenter()
        {
            // To Force Platform Specific Orientation
            MessagingCenter.Subscribe<Mobile.Core.Mvvm.PageViewModelBase>(this, "SupportedOrientationsChange", vm => { this.RequestedOrientation = vm.SupportsLandscape ? ScreenOrientation.Unspecified : ScreenOrientation.Portrait; });

            // Close native Activity
            MessagingCenter.Subscribe<Xamarin.Forms.Page>(this, "AppCloseRequest", page => { global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid()); });

            // Presenting Threat Level Color in Status Bar
            MessagingCenter.Subscribe<ThreatLevelService, bool>(this, "SelectedThreatLevelChange", (service, reset) =>
            {
                // A reset restores the logged-on navigation colour; otherwise the selected threat
                // level's colour fills the status bar.
                if (reset)
                {
                    ResetThreatLevelRequested(true);
                }
                else
                {
                    SetThreatLevelRequested(service.SelectedThreatLevel.Color);
                }
            });

            // Force Device to Show Information in Landscape Mode
            MessagingCenter.Subscribe<DeviceDisplayInfoService>(this, "DisplayInfoChanged", service =>
            {
                // Landscape hides the status bar with the full-screen flag; any other orientation
                // shows it again.
                if (service.GetDisplayInfo().Orientation == DisplayOrientation.Landscape)
                {
                    Window.AddFlags(WindowManagerFlags.Fullscreen);
                }
                else
                {
                    Window.ClearFlags(WindowManagerFlags.Fullscreen);
                }
            });
        }

        /// <summary>
        /// The loggedOn flag picks the theme key, and Visible clears any light-status-bar flag left
        /// by SetThreatLevelRequested.
        /// </summary>
        private void ResetThreatLevelRequested(bool loggedOn = true)
        {
            Window.SetStatusBarColor(ThemeService.GetColor(loggedOn ? "NavigationBackgroundColor" : "BackgroundColor").ToAndroid());
            Window.DecorView.SystemUiVisibility = StatusBarVisibility.Visible;
        }

        private void SetThreatLevelRequested(Xamarin.Forms.Color color)
        {
            Window.SetStatusBarColor(color.ToAndroid());
            // On a light colour, the light-status-bar flag turns the bar's icons dark so they stay
            // readable.
            Window.DecorView.SystemUiVisibility = ThemeService.IsColorLight(color) ? (StatusBarVisibility)SystemUiFlags.LightStatusBar : StatusBarVisibility.Visible;
        }

        protected override void OnDestroy()
        {
            // Unsubscribe finds a subscription by message name and by the same type arguments used
            // to subscribe, so these calls must keep matching SubscribeMessagingCenter.
            MessagingCenter.Unsubscribe<Xamarin.Forms.Page>(this, "AppCloseRequest");
            MessagingCenter.Unsubscribe<Mobile.Core.Mvvm.PageViewModelBase>(this, "SupportedOrientationsChange");
            MessagingCenter.Unsubscribe<ThreatLevelService>(this, "SelectedThreatLevelChange");
            MessagingCenter.Unsubscribe<DeviceDisplayInfoService>(this, "DisplayInfoChanged");
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // If the current application is not AndroidApp, the press is dropped; otherwise
            // base.OnBackPressed goes along as the handler AndroidApp may run.
            if (Xamarin.Forms.Application.Current is AndroidApp application)
            {
                application.DoBack(base.OnBackPressed);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Both permission libraries get the result before the base class does.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Returns true only on Success. A user-resolvable error is just logged, while any other
        /// error also finishes the activity; both return false.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Console.WriteLine("Error:" + GoogleApiAvailability.Instance.GetErrorString(resultCode));
                }
                else
                {
                    Console.WriteLine("Error: Play services not supported");
                    Finish();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The class that initializes specific Android services to run
        /// </summary>
        public sealed class AndroidInitializer : PlatformInitializer
        {
            /// <summary>
            /// Singletons share one instance per container; the last three are plain registrations,
            /// so each resolve gets a new instance.
            /// </summary>
            public override void RegisterTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterSingleton<INativeDiagnosticService, NativeDiagnosticService>();
                containerRegistry.RegisterSingleton<INativePageDialogService, NativePageDialogService>();
                containerRegistry.RegisterSingleton<IToastMessageService, ToastMessageService>();
                containerRegistry.RegisterSingleton<INativeUtilsService, NativeUtilsService>();
                containerRegistry.RegisterSingleton<ICameraService, CameraService>();
                containerRegistry.RegisterSingleton<INativeTimeFormatService, NativeTimeFormatService>();
                containerRegistry.RegisterSingleton<IKeyboardService, KeyboardService>();
                containerRegistry.Register<ISecureBackgroundService, SecureBackgroundService>();
                containerRegistry.Register<IRootCheckService, Mobile.Core.Android.Services.RootCheckService>();
                // The OIDC client's IBrowser is served by ChromeCustomTabsBrowser.
                containerRegistry.Register<IBrowser, ChromeCustomTabsBrowser>();
            }
        }
    }
}
