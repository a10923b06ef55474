// A stand-in for 021's MainActivity on this machine: what its OnCreate does around
// LoadApplication, its initializer with desktop stand-ins for the native services, and its back
// button.
using System.Linq;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.SecurityCenterMobile.Common;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using IBrowser = IdentityModel.OidcClient.Browser.IBrowser;

namespace AndroidHost
{
    public sealed partial class MainActivity
    {
        private readonly MainLoop _loop;

        private MainActivity(MainLoop loop, TextScreen screen)
        {
            _loop = loop;
            Screen = screen;
        }

        public TextScreen Screen { get; }

        public static MainActivity Current => CrossCurrentActivity.Current.Activity as MainActivity;

        public static App OnCreate(MainLoop loop, TextScreen screen)
        {
            var activity = new MainActivity(loop, screen);
            FormsPlatform.Init(loop, screen);
            screen.Attach();
            screen.BackPressed = activity.OnBackPressed;
            CrossCurrentActivity.Current.Activity = activity;
            // The pages that follow the soft keyboard look it up in Forms' DependencyService.
            Xamarin.Forms.DependencyService.Register<IKeyboardService, KeyboardService>();
            // The video players find their decoders there too.
            Xamarin.Forms.DependencyService.Register<Lantedor.Mobile.UI.Core.Video.IVideoDecoderFactory, VideoDecoderFactoryStandIn>();
            // The phone's notification tray, camera scanner, speaker, document viewer and geocoder.
            Xamarin.Forms.DependencyService.Register<ToastNotification>();
            Xamarin.Forms.DependencyService.Register<QrScanner>();
            Xamarin.Forms.DependencyService.Register<AudioService>();
            Xamarin.Forms.DependencyService.Register<DocumentViewer>();
            Xamarin.Forms.DependencyService.Register<PlatformGeocoder>();

            // Close native Activity
            MessagingCenter.Subscribe<Page>(activity, "AppCloseRequest", page => activity.Finish());

            // Dimensions are stored in density-independent units.
            var display = DeviceDisplay.MainDisplayInfo;
            DeviceMetricsService.Instance.DeviceDensity = display.Density;
            DeviceMetricsService.Instance.DeviceHeight = display.Height / display.Density;
            DeviceMetricsService.Instance.DeviceWidth = display.Width / display.Density;

            var app = new App(new AndroidInitializer());
            // The device log: the app's traces go to standard error.
            System.Console.Error.Write(app.DiagnosticTracer.PrintLastDiagnosticsAsString());
            app.DiagnosticTracer.DiagnosticReceived += (sender, e) =>
                System.Console.Error.WriteLine($"{e.DiagnosticData.Timestamp.ToLocalTime():O} [{e.DiagnosticData.LogSeverity}] {e.DiagnosticData.TracerID}: {e.DiagnosticData.Message} {e.DiagnosticData.Details}");
            app.ModalPopped += (sender, e) => screen.Closed(e.Modal);
            PopupNavigation.Instance.Popped += (sender, e) => screen.Closed(e.Page);
            app.SendStart();
            return app;
        }

        /// <summary>
        /// The app's own back handling when it has one; else the top popup, then Forms' handling.
        /// </summary>
        public void OnBackPressed()
        {
            if (Application.Current is IBackButtonExitApp application)
                application.DoBack(BaseOnBackPressed);
            else
                Popup.SendBackPressed(BaseOnBackPressed);
        }

        /// <summary>
        /// Forms' handling: an open menu closes, the top modal page or the top page of the stack
        /// goes back; at the first page the activity closes.
        /// </summary>
        private void BaseOnBackPressed()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage is MasterDetailPage masterDetail && masterDetail.IsPresented)
            {
                masterDetail.IsPresented = false;
                return;
            }

            var modal = mainPage?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    mainPage.Navigation.PopModalAsync();
                return;
            }

            if (mainPage?.SendBackButtonPressed() != true)
                Finish();
        }

        private void Finish()
        {
            Screen.WriteLine("(the app closes)");
            Application.Current?.SendSleep();
            _loop.Stop();
        }

        /// <summary>
        /// The native services of the platform, here the desktop's.
        /// </summary>
        public sealed partial class AndroidInitializer : PlatformInitializer
        {
            public override void RegisterTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterSingleton<INativeDiagnosticService, NativeDiagnosticService>();
                containerRegistry.RegisterSingleton<INativePageDialogService, NativePageDialogService>();
                containerRegistry.RegisterSingleton<IToastMessageService, ToastMessageService>();
                containerRegistry.RegisterSingleton<INativeUtilsService, NativeUtilsService>();
                containerRegistry.RegisterSingleton<ICameraService, CameraService>();
                containerRegistry.RegisterSingleton<IKeyboardService, KeyboardService>();
                containerRegistry.RegisterSingleton<IScFontIconService, ScFontIconService>();
                containerRegistry.RegisterSingleton<IVideoSnapshotService, VideoSnapshotService>();
                containerRegistry.Register<ISecureBackgroundService, SecureBackgroundService>();
                containerRegistry.Register<IRootCheckService, RootCheckService>();
                containerRegistry.Register<IBrowser, DesktopBrowser>();
                RegisterWindowsControlsTypes(containerRegistry);
            }

            /// <summary>
            /// The service whose contract is in Lantedor.Mobile.Windows.Controls.
            /// </summary>
            partial void RegisterWindowsControlsTypes(IContainerRegistry containerRegistry);
        }
    }
}
