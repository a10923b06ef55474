/*
 * Builds the application the licence plate tests run against. AutoVuClient answers the licence and
 * feature questions of IWorkspaceSecurityCenterClient with the test's own values. AutoVuTestApp
 * registers that client in its container. Start must run before the app is created, because
 * RegisterTypes reads the client from a static field that Start fills, so the container holds the
 * instance the test signed on with. The AutoVu module is added to the catalog on demand, so it
 * only loads when the workspace is asked to load modules.
 */
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Workspace;
using Lantedor.Workspace.SecurityCenterClient;
using Moq;
using Prism.DryIoc;
using Prism.Ioc;
using Xamarin.Forms;
using CoreContainerRegistry = Lantedor.Mobile.Core.Container.IContainerRegistry;
using IModuleCatalog = Lantedor.Mobile.Core.Modules.IModuleCatalog;
using InitializationMode = Prism.Modularity.InitializationMode;

namespace Lantedor.Tests.AutoVu
{
    /// <summary>
    /// A client signed on to the server stand-in whose licence details are the test's own and on
    /// whose system every mobile feature is switched on.
    /// </summary>
    internal sealed class AutoVuClient : WorkspaceSecurityCenterClient, IWorkspaceSecurityCenterClient
    {
        private readonly LicenseDetails _licenseDetails;
        /// <summary>
        /// A Moq mock whose IsEnabled returns true for any Guid, so every feature check made
        /// through this client passes.
        /// </summary>
        private readonly IFeatureManager _featureManager = Mock.Of<IFeatureManager>(x => x.IsEnabled(It.IsAny<System.Guid>()) == true);

        public AutoVuClient(LicenseDetails licenseDetails)
            : base(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"))
        {
            _licenseDetails = licenseDetails;
        }

        /// <summary>
        /// Explicit implementation: callers that reach the client through
        /// IWorkspaceSecurityCenterClient get the licence given to the constructor.
        /// </summary>
        LicenseDetails IWorkspaceSecurityCenterClient.LicenseDetails => _licenseDetails;

        IFeatureManager IWorkspaceSecurityCenterClient.FeatureManager => _featureManager;
    }

    /// <summary>
    /// An app on ApplicationBase with the workspace, the given client and the licence plate module
    /// loaded on demand, in the light theme.
    /// </summary>
    internal sealed class AutoVuTestApp : ApplicationBase
    {
        private static IWorkspaceSecurityCenterClient s_client;

        public static AutoVuTestApp Start(IWorkspaceSecurityCenterClient client)
        {
            // Set before the app is created, so RegisterTypes finds this client when the container
            // is filled; a later Start replaces it for apps created after that.
            s_client = client;
            var app = new AutoVuTestApp();
            app.Resources.MergedDictionaries.Add(new ThemeLight());
            return app;
        }

        /// <summary>
        /// Resolved on each call, but IWorkspace is registered as a singleton, so every call
        /// returns the same MobileWorkspace.
        /// </summary>
        public IWorkspace Workspace => Container.GetContainer().Resolve<IWorkspace>();

        protected override void RegisterTypes(CoreContainerRegistry containerRegistry)
        {
            // The base registrations come first, and the lines below add the test's client, a
            // mocked settings service, the item builder and the workspace.
            base.RegisterTypes(containerRegistry);
            containerRegistry.RegisterInstance(s_client);
            containerRegistry.RegisterInstance(Mock.Of<IPersistentSettingsService>());
            containerRegistry.RegisterSingleton<Lantedor.Mobile.Windows.Controls.Builders.IEntityItemBuilder, Lantedor.Mobile.Windows.Controls.Builders.EntityItemBuilder>();
            containerRegistry.RegisterSingleton<IWorkspace, MobileWorkspace>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // OnDemand keeps the module from loading at startup; the tests load it through
            // MobileWorkspace.LoadModulesAsync.
            moduleCatalog.AddModule(new Lantedor.Mobile.Core.Modules.ModuleInfo(typeof(Lantedor.Mobile.AutoVu.Module), "Lantedor.Mobile.AutoVu", InitializationMode.OnDemand));
        }
    }
}
