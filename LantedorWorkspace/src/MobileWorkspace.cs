using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;
using Plugin.DeviceInfo;
using Prism.Modularity;
using Xamarin.Forms;

namespace Lantedor.Workspace
{
    /// <summary>
    /// The application's workspace. The modules of the catalog that have not started yet are
    /// loaded once the system is signed on, when its licence and features are known; each module
    /// checks its own [Licensable] and [FeatureAvailability] attributes (see
    /// <see cref="Modules.WorkspaceModuleBase"/>).
    /// </summary>
    public sealed class MobileWorkspace : IWorkspace
    {
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IModuleCatalog _moduleCatalog;
        private readonly IModuleInitializer _moduleInitializer;
        private readonly List<IPage> _pages = new List<IPage>();

        public MobileWorkspace(IContainer container, IWorkspaceSecurityCenterClient client, IModuleCatalog moduleCatalog, IModuleInitializer moduleInitializer)
        {
            _client = client;
            _moduleCatalog = moduleCatalog;
            _moduleInitializer = moduleInitializer;
            Components = new ComponentCollection(type => CreateComponent(container, type));

            if (_client != null)
                _client.Connected += (sender, args) => Device.BeginInvokeOnMainThread(async () => await LoadModulesAsync());
        }

        public IReadOnlyList<IPage> Pages
        {
            get
            {
                lock (_pages)
                    return _pages.ToList();
            }
        }

        public ComponentCollection Components { get; }

        public string ApplicationVersion => CrossDeviceInfo.Current.AppVersion;

        public string DeviceId => _client?.RegistrationInfo?.UniqueDeviceId;

        public string DeviceName => CrossDeviceInfo.Current.DeviceName;

        public event EventHandler ModulesLoaded;

        /// <summary>
        /// A page is listed once by its unique id.
        /// </summary>
        public void AddPage(IPage page)
        {
            lock (_pages)
            {
                if (_pages.All(p => p.UniqueId != page.UniqueId))
                    _pages.Add(page);
            }
        }

        /// <summary>
        /// Publishes the features of the modules still to load, loads them, then raises
        /// <see cref="ModulesLoaded"/>.
        /// </summary>
        public async Task LoadModulesAsync()
        {
            var modules = _moduleCatalog.Modules.Where(m => m.State == ModuleState.NotStarted).ToList();

            await PublishFeaturesAsync(modules);

            foreach (var module in modules)
            {
                try
                {
                    module.State = ModuleState.Initializing;
                    _moduleInitializer.Initialize(module);
                    module.State = ModuleState.Initialized;
                }
                catch (Exception e)
                {
                    Application.Current.Trace($"Module {module.ModuleName} could not be loaded", e, this);
                }
            }

            ModulesLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Makes a component with its widest constructor, public or not, its arguments taken from
        /// the container.
        /// </summary>
        private static object CreateComponent(IContainer container, Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters()
                .Select(parameter => container.Resolve(parameter.ParameterType, IfUnresolved.ReturnDefault))
                .ToArray();
            return constructor.Invoke(arguments);
        }

        /// <summary>
        /// Registers with the server the features a module publishes, when they are not all
        /// registered already.
        /// </summary>
        private async Task PublishFeaturesAsync(IEnumerable<IModuleInfo> modules)
        {
            var featureManager = _client?.FeatureManager;
            if (featureManager == null)
                return;

            foreach (var module in modules)
            {
                var moduleType = Type.GetType(module.ModuleType, false);
                var publishing = moduleType?.GetCustomAttribute<FeaturePublishingAttribute>();
                if (publishing == null)
                    continue;

                try
                {
                    var publisher = (FeaturePublisherBase)Activator.CreateInstance(publishing.PublisherType);
                    var descriptors = publisher.FeatureDescriptors;
                    if (!await featureManager.AreAllFeaturesRegisteredAsync(descriptors))
                        await featureManager.RegisterFeatures(descriptors);
                }
                catch (Exception e)
                {
                    Application.Current.Trace($"The features of module {module.ModuleName} could not be published", e, this);
                }
            }
        }
    }
}
