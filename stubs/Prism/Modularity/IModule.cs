// A stand-in for Prism.Core on this machine: a module, its description and how it is started.
using System;
using System.Collections.ObjectModel;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    /// <summary>
    /// Prism's ModuleState also has LoadingTypes and ReadyForInitialization before Initializing, so
    /// Initializing and Initialized are 1 and 2 here but not in Prism.
    /// </summary>
    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    public interface IModuleInfo
    {
        Collection<string> DependsOn { get; set; }

        InitializationMode InitializationMode { get; set; }

        string ModuleName { get; set; }

        string ModuleType { get; set; }

        ModuleState State { get; set; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo(Type moduleType)
            : this(moduleType, moduleType.Name)
        {
        }

        public ModuleInfo(Type moduleType, string moduleName)
            : this(moduleType, moduleName, InitializationMode.WhenAvailable)
        {
        }

        public ModuleInfo(Type moduleType, string moduleName, InitializationMode initializationMode)
        {
            if (!typeof(IModule).IsAssignableFrom(moduleType))
                throw new ArgumentException($"{moduleType} does not implement IModule", nameof(moduleType));

            ModuleType = moduleType.AssemblyQualifiedName;
            ModuleName = moduleName;
            InitializationMode = initializationMode;
        }

        public Collection<string> DependsOn { get; set; } = new Collection<string>();

        public InitializationMode InitializationMode { get; set; }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public ModuleState State { get; set; }
    }
}
