/*
 * Builds an ApplicationBase app for the correlation tests. It registers the given client, Moq
 * mocks for the event, QR scanning, toast and device-location services, and MobileWorkspace as the
 * singleton IWorkspace. The correlation module is added on demand, so a test decides when to load
 * it. Start stores the client before constructing the app and merges the light theme afterwards.
 * Services exposes the DryIoc container underneath the core container.
 */
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Workspace;
using Moq;
using Prism.DryIoc;
using Prism.Ioc;
using Xamarin.Forms;
using CoreContainerRegistry = Lantedor.Mobile.Core.Container.IContainerRegistry;
using IModuleCatalog = Lantedor.Mobile.Core.Modules.IModuleCatalog;
using InitializationMode = Prism.Modularity.InitializationMode;

namespace Lantedor.Tests.Correlation
{
    /// <summary>
    /// An app on ApplicationBase with the workspace, the given client and the correlation module
    /// loaded on demand; the services of the modules it leans on (events, QR codes, toasts,
    /// device location) are the test's.
    /// </summary>
    internal sealed class CorrelationTestApp : ApplicationBase
    {
        /// <summary>
        /// Start sets this before the app exists, so RegisterTypes finds it whenever it runs; each
        /// later Start replaces it for the apps created after it.
        /// </summary>
        private static IWorkspaceSecurityCenterClient s_client;

        public static CorrelationTestApp Start(IWorkspaceSecurityCenterClient client)
        {
            s_client = client;
            var app = new CorrelationTestApp();
            // The light theme is merged after construction, so only pages built after Start see
            // its resources.
            app.Resources.MergedDictionaries.Add(new ThemeLight());
            return app;
        }

        /// <summary>
        /// GetContainer unwraps the core container to DryIoc's IContainer, so tests can use its
        /// Resolve directly.
        /// </summary>
        public IContainer Services => Container.GetContainer();

        /// <summary>
        /// A resolve happens on every read, but the singleton registration returns the same
        /// MobileWorkspace each time.
        /// </summary>
        public IWorkspace Workspace => Services.Resolve<IWorkspace>();

        protected override void RegisterTypes(CoreContainerRegistry containerRegistry)
        {
            base.RegisterTypes(containerRegistry);
            containerRegistry.RegisterInstance(s_client);
            containerRegistry.RegisterInstance(Mock.Of<IEventService>());
            containerRegistry.RegisterInstance(Mock.Of<IQrScanningService>());
            containerRegistry.RegisterInstance(Mock.Of<IToastMessageService>());
            containerRegistry.RegisterInstance(Mock.Of<IDeviceLocation>());
            containerRegistry.RegisterSingleton<IWorkspace, MobileWorkspace>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // OnDemand means the module is not initialized at startup; the name string is what
            // identifies it when it is loaded later.
            moduleCatalog.AddModule(new Lantedor.Mobile.Core.Modules.ModuleInfo(typeof(Lantedor.Mobile.Correlation.Module), "Lantedor.Mobile.Correlation", InitializationMode.OnDemand));
        }
    }
}
