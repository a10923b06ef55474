/*
 * Sets up the mobile app for access control tests. One class is a security center client whose
 * LicenseDetails answer with the values the test passes in. The other is an ApplicationBase
 * subclass that registers that client, a mocked time formatter, the workspace and the navigation
 * page, and adds the access control module for loading on demand. Start sets the static client
 * before constructing the app, so RegisterTypes finds it when it runs.
 */
using System;
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Data;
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

namespace Lantedor.Tests.AccessControl
{
    /// <summary>
    /// A client signed on to the server stand-in whose licence details are the test's own.
    /// </summary>
    internal sealed class LicensedClient : WorkspaceSecurityCenterClient, IWorkspaceSecurityCenterClient
    {
        private readonly LicenseDetails _licenseDetails;

        public LicensedClient(LicenseDetails licenseDetails)
            : base(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"))
        {
            _licenseDetails = licenseDetails;
        }

        /// <summary>
        /// This is an explicit interface implementation, so only calls made through
        /// IWorkspaceSecurityCenterClient see these licence details.
        /// </summary>
        LicenseDetails IWorkspaceSecurityCenterClient.LicenseDetails => _licenseDetails;
    }

    /// <summary>
    /// An app on ApplicationBase with the workspace, the given client and the doors module loaded
    /// on demand, in the light theme; times show as empty text.
    /// </summary>
    internal sealed class AccessControlTestApp : ApplicationBase
    {
        /// <summary>
        /// The field is static because it must be set before the app instance exists. A second
        /// Start replaces it for any registration that follows.
        /// </summary>
        private static IWorkspaceSecurityCenterClient s_client;

        public static AccessControlTestApp Start(IWorkspaceSecurityCenterClient client)
        {
            s_client = client;
            var app = new AccessControlTestApp();
            // The light theme's resources are merged into the app so that the views the tests
            // build can find their styles.
            app.Resources.MergedDictionaries.Add(new ThemeLight());
            return app;
        }

        public IWorkspace Workspace => Container.GetContainer().Resolve<IWorkspace>();

        protected override void RegisterTypes(CoreContainerRegistry containerRegistry)
        {
            base.RegisterTypes(containerRegistry);
            containerRegistry.RegisterInstance(s_client);
            // Mock.Of gives a loose mock whose members return default values, so no real time
            // formatting takes place.
            containerRegistry.RegisterInstance(Mock.Of<ITimeFormatService>());
            containerRegistry.RegisterSingleton<IWorkspace, MobileWorkspace>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // Registering the module as OnDemand means it is not initialized at startup.
            moduleCatalog.AddModule(new Lantedor.Mobile.Core.Modules.ModuleInfo(typeof(Lantedor.Mobile.AccessControl.Module), "Lantedor.Mobile.AccessControl", InitializationMode.OnDemand));
        }
    }
}
