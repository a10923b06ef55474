using Xamarin.Forms;
using Prism.Events;

namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// Orchestrates the behavior of the modularity subsystem.
    /// </summary>
    /// <remarks>
    /// This type is responsible for coordinating the <see cref="IModuleCatalog"/> 
    /// and <see cref="IModuleInitializer"/>.
    /// </remarks>
    public class ModuleManager : Prism.Modularity.ModuleManager, IModuleManager
    {
        /// <summary>
        /// Instantiates a new instance of <see cref="ModuleManager"/>.
        /// </summary>
        /// <param name="moduleInitializer">Service used for initialization of modules.</param>
        /// <param name="moduleCatalog">Catalog that enumerates the modules to be loaded and initialized.</param>
        public ModuleManager(IModuleInitializer moduleInitializer, Prism.Modularity.IModuleCatalog moduleCatalog)
            : base(moduleInitializer, moduleCatalog)
        {
        }
    }
}
