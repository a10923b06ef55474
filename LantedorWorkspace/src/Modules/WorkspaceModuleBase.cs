using System;
using System.Collections.Generic;
using System.Reflection;
using DryIoc;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;
using Prism.DryIoc;
using Prism.Ioc;
using Xamarin.Forms;
using IContainerRegistry = Lantedor.Mobile.Core.Container.IContainerRegistry;
using IModule = Lantedor.Mobile.Core.Modules.IModule;

namespace Lantedor.Workspace.Modules
{
    /// <summary>
    /// A module of the workspace. It loads only when <see cref="IsSupported"/> accepts its own
    /// type: the signed-on system's licence holds the flag of its [Licensable] attribute and the
    /// features of its [FeatureAvailability] attributes are enabled. A module that does not load
    /// registers nothing. The same check applies to each page descriptor and component it
    /// registers.
    /// </summary>
    public abstract class WorkspaceModuleBase : IModule
    {
        private readonly List<Type> _singletonsToInstanciate = new List<Type>();
        private bool _isLoaded;

        protected WorkspaceModuleBase(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            Workspace = workspace;
            WorkspaceSecurityCenterClient = workspaceSecurityCenterClient;
        }

        protected IWorkspace Workspace { get; }

        protected IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient { get; }

        protected IContainerRegistry ContainerRegistry { get; private set; }

        void Prism.Modularity.IModule.RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
            ContainerRegistry = containerRegistry as IContainerRegistry;
            _isLoaded = IsSupported(GetType());
            if (!_isLoaded)
                return;

            RegisterTypes();
        }

        void Prism.Modularity.IModule.OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
            if (!_isLoaded)
                return;

            foreach (var serviceType in _singletonsToInstanciate)
                ContainerRegistry.GetContainer().Resolve(serviceType);

            OnInitialized();
        }

        /// <summary>
        /// Registers the module's services, pages and components.
        /// </summary>
        protected abstract void RegisterTypes();

        /// <summary>
        /// Called once every type of the module is registered.
        /// </summary>
        protected abstract void OnInitialized();

        /// <summary>
        /// True when the licence holds the flag of the type's [Licensable] attribute (when it has
        /// one) and every feature of its [FeatureAvailability] attributes is enabled.
        /// </summary>
        protected virtual bool IsSupported(Type typeToCheck)
        {
            return typeToCheck.IsSupported(WorkspaceSecurityCenterClient);
        }

        protected void RegisterService<TInterface, TImplementation>() where TImplementation : TInterface
        {
            ContainerRegistry.Register<TInterface, TImplementation>();
        }

        protected void RegisterSingletonService<TInterface, TImplementation>() where TImplementation : TInterface
        {
            ContainerRegistry.RegisterSingleton<TInterface, TImplementation>();
        }

        /// <summary>
        /// The service is made as the module is initialized, so it runs from then on.
        /// </summary>
        protected void RegisterAndInstanciateSingletonService<TInterface, TImplementation>() where TImplementation : TInterface
        {
            ContainerRegistry.RegisterSingleton<TInterface, TImplementation>();
            _singletonsToInstanciate.Add(typeof(TInterface));
        }

        protected void RegisterExternalAction<TAction>() where TAction : IExternalModuleAction
        {
            ContainerRegistry.GetContainer().Register<IExternalModuleAction, TAction>(ifAlreadyRegistered: IfAlreadyRegistered.AppendNotKeyed);
        }

        /// <summary>
        /// Lists the descriptor in the workspace and makes its page reachable by navigation under
        /// the descriptor's unique id.
        /// </summary>
        protected void RegisterPageDescriptor(PageDescriptor pageDescriptor)
        {
            if (!IsSupported(pageDescriptor.GetType()))
                return;

            if (pageDescriptor.PageType != null)
                ContainerRegistry.RegisterForNavigation(pageDescriptor.PageType, pageDescriptor.UniqueId.ToString("B").ToUpper());

            Workspace.AddPage(pageDescriptor);
        }

        /// <summary>
        /// Makes the page reachable by navigation under <paramref name="id"/>.
        /// </summary>
        protected void RegisterPage<TPage>(string id) where TPage : Page
        {
            ContainerRegistry.RegisterForNavigation<TPage>(id);
        }

        /// <summary>
        /// Adds the component to the workspace; it is made once, when first asked for.
        /// </summary>
        protected void RegisterComponent<TComponent>()
        {
            if (!IsSupported(typeof(TComponent)))
                return;

            Workspace.Components.Add(typeof(TComponent));
        }

        protected T GetService<T>()
        {
            return ContainerRegistry.GetContainer().Resolve<T>();
        }
    }
}
