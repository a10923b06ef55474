using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Workspace.Services;
using Plugin.DeviceInfo;

namespace Lantedor.SecurityCenterMobile.Common
{
    public partial class App
    {
        /// <summary>
        /// The workspace the modules load into, and the one client it signs on with, registered as
        /// this device.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            base.RegisterTypes(containerRegistry);

            var device = CrossDeviceInfo.Current;
            var registration = new MobileClient.MobileRegistrationInfo(device.Id, device.DeviceName, device.Version, device.AppVersion,
                device.Model, device.Manufacturer, ResourcesProvider.CurrentCulture.TwoLetterISOLanguageName);
            containerRegistry.RegisterInstance<IWorkspaceSecurityCenterClient>(new WorkspaceSecurityCenterClient(registration));
            containerRegistry.RegisterSingleton<IWorkspace, MobileWorkspace>();
            containerRegistry.RegisterSingleton<ISessionData, SessionData>();
        }
    }
}
