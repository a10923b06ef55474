using System;

using Prism.Modularity;

namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// Represents some information about a module in the <see cref="IModuleCatalog"/>.
    /// </summary>
    public class ModuleInfo : Prism.Modularity.ModuleInfo
    {
        /// <summary>
        /// These shadow the base members, so callers that go through the ModuleInfo type get
        /// Prism's InitializationMode values.
        /// </summary>
        public static new InitializationMode LoadOnDemand => InitializationMode.OnDemand;
        public static new InitializationMode LoadWhenAvailable => InitializationMode.WhenAvailable;

        /// <summary>
        /// Creates a new instance of <see cref="ModuleInfo"/>.
        /// </summary>
        /// <param name="moduleType">Name of the module.</param>
        public ModuleInfo(Type moduleType)
            : base(moduleType)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="ModuleInfo"/>.
        /// </summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="moduleName">Name of the module.</param>
        public ModuleInfo(Type moduleType, string moduleName)
            : base(moduleType, moduleName)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="ModuleInfo"/>.
        /// </summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="moduleName">Name of the module.</param>
        /// <param name="initializationMode">Initialization mode for the module.</param>
        public ModuleInfo(Type moduleType, string moduleName, InitializationMode initializationMode)
            : base(moduleType, moduleName, initializationMode)
        {
        }
    }
}
