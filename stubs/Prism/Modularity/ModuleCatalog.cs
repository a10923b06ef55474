// A stand-in for Prism.Core on this machine: the list of the application's modules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Modularity
{
    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        IModuleCatalog AddModule(IModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> _modules = new List<IModuleInfo>();

        public IEnumerable<IModuleInfo> Modules => _modules;

        /// <summary>
        /// A module name is taken once.
        /// </summary>
        public virtual IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            // This stub refuses a duplicate name at once with InvalidOperationException, while
            // Prism's catalog adds it and throws DuplicateModuleException only when the catalog is
            // validated.
            if (_modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
                throw new InvalidOperationException($"A module named {moduleInfo.ModuleName} is already in the catalog.");

            _modules.Add(moduleInfo);
            return this;
        }
    }

    public static class IModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable)
            where T : IModule => catalog.AddModule<T>(typeof(T).Name, mode);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, InitializationMode mode = InitializationMode.WhenAvailable)
            where T : IModule => catalog.AddModule<T>(name, mode, new string[0]);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, params string[] dependsOn)
            where T : IModule => catalog.AddModule<T>(typeof(T).Name, InitializationMode.WhenAvailable, dependsOn);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, params string[] dependsOn)
            where T : IModule => catalog.AddModule<T>(name, InitializationMode.WhenAvailable, dependsOn);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable, params string[] dependsOn)
            where T : IModule => catalog.AddModule<T>(typeof(T).Name, mode, dependsOn);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, InitializationMode mode = InitializationMode.WhenAvailable, params string[] dependsOn)
            where T : IModule
        {
            var moduleInfo = new ModuleInfo(typeof(T), name, mode);
            foreach (var dependency in dependsOn)
                moduleInfo.DependsOn.Add(dependency);
            return catalog.AddModule(moduleInfo);
        }
    }

    public static class IModuleCatalogCommonExtensions
    {
        public static bool Exists<T>(this IModuleCatalog catalog) where T : IModule
            => catalog.Modules.Any(m => m.ModuleType == typeof(T).AssemblyQualifiedName);

        public static bool Exists(this IModuleCatalog catalog, string name)
            => catalog.Modules.Any(m => m.ModuleName == name);

        public static bool IsInitialized<T>(this IModuleCatalog catalog) where T : IModule
            => catalog.Modules.FirstOrDefault(m => m.ModuleType == typeof(T).AssemblyQualifiedName)?.State == ModuleState.Initialized;

        public static bool IsInitialized(this IModuleCatalog catalog, string name)
            => catalog.Modules.FirstOrDefault(m => m.ModuleName == name)?.State == ModuleState.Initialized;
    }
}
