using Lantedor.Mobile.Core.Container;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Extends Prism's initializer with registration against this app's container registry.
    /// </summary>
    public interface IPlatformInitializer : Prism.IPlatformInitializer
    {
        /// <summary>
        /// Registers the types.
        /// </summary>
        /// <param name="containerRegistry">The container registry.</param>
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
