using Prism.Ioc;
using Prism.Logging;
using Prism.Modularity;

namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// Class responsible for initializing modules.
    /// Creates an instance of each <see cref="IModule"/> specified in the 
    /// given <see cref="IModuleCatalog"/> and calls <see cref="IModule.RegisterTypes"/> and later 
    /// <see cref="IModule.OnInitialized"/>.
    /// </summary>
    public class ModuleInitializer : Prism.Modularity.ModuleInitializer, IModuleInitializer
    {
        /// <summary>
        /// Creates a new instance of <see cref="ModuleInitializer"/>.
        /// </summary>
        /// <param name="container">Container that will be passed to modules as they get initialized.</param>
        public ModuleInitializer(IContainerExtension container)
             : base(container)
        {
        }
    }
}
