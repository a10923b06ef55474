/*
 * Bridges Prism's platform initializer to one that takes the Lantedor container registry. The hard
 * cast throws InvalidCastException if Prism's registry doesn't implement that interface.
 */
namespace Lantedor.Mobile.Core
{
    public abstract class PlatformInitializer : IPlatformInitializer, Prism.IPlatformInitializer
    {
        void Prism.IPlatformInitializer.RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
            RegisterTypes((Lantedor.Mobile.Core.Container.IContainerRegistry)containerRegistry);
        }

        public abstract void RegisterTypes(Lantedor.Mobile.Core.Container.IContainerRegistry containerRegistry);
    }
}
