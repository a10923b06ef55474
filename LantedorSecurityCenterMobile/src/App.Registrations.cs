/*
 * Registers the application's services with the container when the app starts. First it builds one
 * Security Center client, registered under this device's identity and current UI language. Then it
 * adds the workspace, the session and the shared services as singletons. Services that callers
 * need fresh are added per request, and two shared pages are added under their navigation ids. One
 * display service goes into Forms' DependencyService instead of the container.
 */
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Builders;
using Lantedor.Mobile.Windows.Controls.Pages.Views;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Workspace.Components.Tiles;
using Lantedor.Workspace.Services;
using Prism.Ioc;
using Plugin.DeviceInfo;
using IContainerRegistry = Lantedor.Mobile.Core.Container.IContainerRegistry;

namespace Lantedor.SecurityCenterMobile.Common
{
    public partial class App
    {
        /// <summary>
        /// The workspace the modules load into, the one client it signs on with, registered as
        /// this device, and the shared services of the windows controls every module uses.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The base registrations go in first, so the registrations below are added after them.
            base.RegisterTypes(containerRegistry);

            var device = CrossDeviceInfo.Current;
            // The language is read once here, as the two-letter code of the culture current at
            // startup. A later change of culture does not reach this registration.
            var registration = new MobileClient.MobileRegistrationInfo(device.Id, device.DeviceName, device.Version, device.AppVersion,
                device.Model, device.Manufacturer, ResourcesProvider.CurrentCulture.TwoLetterISOLanguageName);
            // Registered as a ready-made instance, so every resolve returns this one client, built
            // with the registration above.
            containerRegistry.RegisterInstance<IWorkspaceSecurityCenterClient>(new WorkspaceSecurityCenterClient(registration));
            containerRegistry.RegisterSingleton<IWorkspace, MobileWorkspace>();
            containerRegistry.RegisterSingleton<ISessionData, SessionData>();

            containerRegistry.RegisterSingleton<IPersistentSettingsService, PersistentSettingsService>();
            containerRegistry.RegisterSingleton<IThemeService, ThemeService>();
            containerRegistry.RegisterSingleton<ITimeFormatService, TimeFormatService>();
            containerRegistry.RegisterSingleton<IThumbnailManager, ThumbnailManager>();
            containerRegistry.RegisterSingleton<ITilesService, TilesService>();
            // A plain Register in Prism gives a new instance on each resolve, unlike the
            // singletons around it. The same holds for the value selection and picture services.
            containerRegistry.Register<ICameraExtractorService, CameraExtractorService>();
            containerRegistry.RegisterSingleton<IEntityItemBuilder, EntityItemBuilder>();
            containerRegistry.Register<IValueSelectionService, ValueSelectionService>();
            containerRegistry.Register<IPictureService, PictureService>();
            // Pages are looked up by these ids when navigating, so each id must match the one used
            // by callers of NavigateAsync.
            containerRegistry.RegisterForNavigation<ValueSelectionPage>(Mobile.Interfaces.Pages.ValueSelection.Id);
            containerRegistry.RegisterForNavigation<FullscreenImagePage>(Mobile.Interfaces.Pages.FullscreenImage.Id);
            // The views that follow the display (the drawer, the zoom, the live stream) look it up in Forms' DependencyService.
            Xamarin.Forms.DependencyService.Register<Mobile.Core.Services.IDeviceDisplayInfoService, Mobile.Core.Services.DeviceDisplayInfoService>();
        }
    }
}
