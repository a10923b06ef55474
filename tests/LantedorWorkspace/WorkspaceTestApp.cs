/*
 * Starts a Prism-based test application on ApplicationBase with a workspace, a security-center
 * client and a chosen set of modules, and defines the module, page, descriptor and widget builder
 * that the workspace tests load. Start wraps the given licence details in a Moq client, and
 * StartOn stores the client and module types in static fields before constructing the app.
 * RegisterTypes and ConfigureModuleCatalog then read those statics to register the client and
 * workspace and to add every module as on-demand. Licence builds licence details from an anonymous
 * object's properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Modules;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Workspace.Modules;
using Lantedor.Workspace.Pages;
using Moq;
using Newtonsoft.Json.Linq;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;
using Xamarin.Forms;
using CoreContainerRegistry = Lantedor.Mobile.Core.Container.IContainerRegistry;
using IModuleCatalog = Lantedor.Mobile.Core.Modules.IModuleCatalog;

namespace Lantedor.Tests.Workspace
{
    /// <summary>
    /// An app on ApplicationBase with the workspace, a client whose licence holds the given
    /// flags, and the given modules loaded on demand.
    /// </summary>
    internal sealed class WorkspaceTestApp : ApplicationBase
    {
        /// <summary>
        /// Module types added to the catalog by ConfigureModuleCatalog; being static, it holds the
        /// list from the most recent StartOn call.
        /// </summary>
        private static Type[] s_modules;
        /// <summary>
        /// Client registered as an instance by RegisterTypes; like the module list, it is shared by
        /// every app and replaced on each StartOn.
        /// </summary>
        private static IWorkspaceSecurityCenterClient s_client;

        /// <summary>
        /// Only LicenseDetails is set up on the mock, so under Moq's default loose behaviour every
        /// other member returns its type's default value.
        /// </summary>
        public static WorkspaceTestApp Start(LicenseDetails licenseDetails, params Type[] modules)
        {
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.LicenseDetails).Returns(licenseDetails);
            return StartOn(client.Object, modules);
        }

        /// <summary>
        /// The same app on the given client.
        /// </summary>
        public static WorkspaceTestApp StartOn(IWorkspaceSecurityCenterClient client, params Type[] modules)
        {
            FormsPlatform.Init();
            s_client = client;
            s_modules = modules;
            // Both statics are assigned before this constructor runs, so the overrides that read
            // them see this call's client and modules.
            return new WorkspaceTestApp();
        }

        /// <summary>
        /// Licence details read from a field object holding the given fields.
        /// </summary>
        public static LicenseDetails Licence(object fields)
        {
            var fieldObject = new FieldObject();
            // JObject.FromObject turns property names into keys, so new { VideoEnabled = true }
            // yields a field object whose VideoEnabled field is true.
            fieldObject.LoadFields(JObject.FromObject(fields));
            return new LicenseDetails(fieldObject);
        }

        /// <summary>
        /// Resolved on every read; IWorkspace is registered as a singleton, so repeated reads
        /// return the same MobileWorkspace.
        /// </summary>
        public IWorkspace Workspace => Container.GetContainer().Resolve<IWorkspace>();

        protected override void RegisterTypes(CoreContainerRegistry containerRegistry)
        {
            // The base registrations come first, and the test's own registrations follow them.
            base.RegisterTypes(containerRegistry);
            // The container hands this instance to constructors that take
            // IWorkspaceSecurityCenterClient, such as TestModule's.
            containerRegistry.RegisterInstance(s_client);
            containerRegistry.RegisterSingleton<IWorkspace, MobileWorkspace>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // Each module is named after its type and marked OnDemand, so it is not initialized at
            // startup; with no modules passed, the catalog gets only the base entries.
            foreach (var module in s_modules)
                moduleCatalog.AddModule(new Lantedor.Mobile.Core.Modules.ModuleInfo(module, module.Name, InitializationMode.OnDemand));
        }
    }

    /// <summary>
    /// A module with a page, a page descriptor and a widget builder.
    /// </summary>
    public class TestModule : WorkspaceModuleBase
    {
        /// <summary>
        /// Key under which RegisterTypes registers TestPage for navigation.
        /// </summary>
        public const string PageId = "{5C1B7E3A-4D2F-4E8B-9A61-0D3C2B1A7F11}";

        public TestModule(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
        }

        protected override void RegisterTypes()
        {
            RegisterPage<TestPage>(PageId);
            // The descriptor is tied to the main-menu page context, and its page type is
            // TestMenuPage rather than the TestPage registered above.
            RegisterPageDescriptor(new TestPageDescriptor(Lantedor.Mobile.Interfaces.PageContexts.MainMenu));
            RegisterComponent<TestWidgetBuilder>();
        }

        protected override void OnInitialized()
        {
        }
    }

    /// <summary>
    /// The same module, sold under the video licence.
    /// </summary>
    [Licensable("VideoEnabled")]
    public sealed class LicensedTestModule : TestModule
    {
        /// <summary>
        /// The constructor passes its dependencies straight to TestModule, so the only difference
        /// from the base module is the Licensable attribute.
        /// </summary>
        public LicensedTestModule(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
        }
    }

    public sealed class TestPage : ContentPage
    {
    }

    public sealed class TestMenuPage : ContentPage
    {
    }

    public sealed class TestPageDescriptor : PageDescriptor
    {
        /// <summary>
        /// A fixed value, so every descriptor instance reports the same UniqueId.
        /// </summary>
        public static readonly Guid Id = new Guid("{8E0A4C55-2B7D-4F19-B3E6-7A9D1C2F4B20}");

        public TestPageDescriptor(Guid context) : base(context)
        {
        }

        public override Guid UniqueId => Id;

        public override string Title => "Test";

        public override Type PageType => typeof(TestMenuPage);
    }

    public sealed class TestWidgetBuilder : WidgetBuilderBase
    {
        internal TestWidgetBuilder(IContainer container) : base(container)
        {
        }

        public override Guid UniqueId => new Guid("{1D6F0B2E-9C3A-4A57-8E14-5B7C9D0E2F33}");

        /// <summary>
        /// No context is reported as supported.
        /// </summary>
        public override Task<bool> IsSupported(IWidgetViewContext context) => Task.FromResult(false);

        /// <summary>
        /// The supported-type list is new and empty on each call.
        /// </summary>
        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context) => Task.FromResult<IList<Type>>(new List<Type>());

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => null;

        public override Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null) => Task.FromResult<IDrawerContext>(null);
    }
}
