/*
 * Adapts Prism's module interface to parameterless abstract hooks. Prism's registry is stored with
 * an as cast before RegisterTypes runs, so subclasses read ContainerRegistry there. It is null
 * when that registry lacks the Lantedor interface. OnInitialized discards the container provider.
 */
using Lantedor.Mobile.Core.Modules;

namespace Lantedor.Mobile.Core
{
    public abstract class ModuleBase : IModule
    {
        protected Lantedor.Mobile.Core.Container.IContainerRegistry ContainerRegistry { get; private set; }

        void Prism.Modularity.IModule.RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
            ContainerRegistry = containerRegistry as Lantedor.Mobile.Core.Container.IContainerRegistry;
            RegisterTypes();
        }

        protected abstract void RegisterTypes();

        void Prism.Modularity.IModule.OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
            OnInitialized();
        }

        protected abstract void OnInitialized();
    }
}
