// A stand-in for Prism.Core on this machine: starts the modules of the catalog, dependencies first.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModuleInitializer
    {
        void Initialize(IModuleInfo moduleInfo);
    }

    public interface IModuleManager
    {
        void Run();
    }

    /// <summary>
    /// Makes the module through the container, lets it register its types, then tells it it is
    /// initialized.
    /// </summary>
    public class ModuleInitializer : IModuleInitializer
    {
        private readonly IContainerExtension _containerExtension;

        public ModuleInitializer(IContainerExtension containerExtension)
        {
            _containerExtension = containerExtension;
        }

        /// <summary>
        /// Errors from resolving or initializing the module propagate unchanged in this stub,
        /// whereas Prism wraps them in a ModuleInitializeException.
        /// </summary>
        public void Initialize(IModuleInfo moduleInfo)
        {
            var moduleType = Type.GetType(moduleInfo.ModuleType, throwOnError: true);
            var module = (IModule)_containerExtension.Resolve(moduleType);
            module.RegisterTypes(_containerExtension);
            module.OnInitialized(_containerExtension);
        }
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleInitializer _moduleInitializer;
        private readonly IModuleCatalog _moduleCatalog;

        public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog)
        {
            _moduleInitializer = moduleInitializer;
            _moduleCatalog = moduleCatalog;
        }

        /// <summary>
        /// Starts every module that is to load when available, in catalog order.
        /// </summary>
        public void Run()
        {
            // Run loads the modules without initializing the catalog first, whereas Prism's
            // ModuleManager.Run calls the catalog's Initialize before loading.
            foreach (var moduleInfo in _moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
                LoadModule(moduleInfo, new HashSet<string>());
        }

        private void LoadModule(IModuleInfo moduleInfo, HashSet<string> loading)
        {
            if (moduleInfo.State != ModuleState.NotStarted)
                return;
            if (!loading.Add(moduleInfo.ModuleName))
                throw new InvalidOperationException($"The modules depending on {moduleInfo.ModuleName} form a cycle.");

            foreach (var dependency in moduleInfo.DependsOn)
            {
                var dependencyInfo = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == dependency)
                    ?? throw new InvalidOperationException($"Module {moduleInfo.ModuleName} depends on {dependency}, which is not in the catalog.");
                LoadModule(dependencyInfo, loading);
            }

            moduleInfo.State = ModuleState.Initializing;
            _moduleInitializer.Initialize(moduleInfo);
            moduleInfo.State = ModuleState.Initialized;
        }
    }
}
