/*
 * Exposes Prism's module catalog under this namespace. ModuleCatalog adds no members to Prism's
 * implementation; it only attaches the IModuleCatalog named here. IModuleCatalogExtensions
 * forwards each query and registration call to Prism's own extension methods, so callers can use
 * the same helpers on this interface without importing Prism's extension classes.
 */
using System.Xml.Schema;

using Prism.Modularity;

namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// Tracks a set of modules and its dependencies.
    /// </summary>
    public class ModuleCatalog : Prism.Modularity.ModuleCatalog, IModuleCatalog
    {
    }

    /// <summary>
    /// Every member delegates unchanged. The AddModule overloads also cast Prism's returned catalog
    /// back to the IModuleCatalog named here, which keeps calls chainable on this interface. The
    /// cast throws InvalidCastException if the returned object does not implement it.
    /// </summary>
    public static class IModuleCatalogExtensions
    {
        /// <summary>
        /// Both lookups, by type and by name, return whatever Prism's Exists reports for this
        /// catalog.
        /// </summary>
        public static bool Exists<T>(this IModuleCatalog catalog)
            where T : IModule => global::Prism.Modularity.IModuleCatalogCommonExtensions.Exists<T>(catalog);

        public static bool Exists(this IModuleCatalog catalog, string name) => global::Prism.Modularity.IModuleCatalogCommonExtensions.Exists(catalog, name);
        public static bool IsInitialized<T>(this IModuleCatalog catalog)
            where T : IModule => global::Prism.Modularity.IModuleCatalogCommonExtensions.IsInitialized<T>(catalog);

        public static bool IsInitialized(this IModuleCatalog catalog, string name) => global::Prism.Modularity.IModuleCatalogCommonExtensions.IsInitialized(catalog, name);
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable)
            where T : IModule => (IModuleCatalog)global::Prism.Modularity.IModuleCatalogExtensions.AddModule<T>(catalog, mode);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, InitializationMode mode = InitializationMode.WhenAvailable)
            where T : IModule => (IModuleCatalog)global::Prism.Modularity.IModuleCatalogExtensions.AddModule<T>(catalog, name, mode);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, params string[] dependsOn)
            where T : IModule => (IModuleCatalog)global::Prism.Modularity.IModuleCatalogExtensions.AddModule<T>(catalog, dependsOn);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, params string[] dependsOn)
            where T : IModule => (IModuleCatalog)global::Prism.Modularity.IModuleCatalogExtensions.AddModule<T>(catalog, name, dependsOn);

        /// <summary>
        /// Mode and dependency names are combined here. Because dependsOn is a params array, a call
        /// that gives no names passes an empty array.
        /// </summary>
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable, params string[] dependsOn)
            where T : IModule => (IModuleCatalog)global::Prism.Modularity.IModuleCatalogExtensions.AddModule<T>(catalog, mode, dependsOn);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, InitializationMode mode = InitializationMode.WhenAvailable, params string[] dependsOn)
            where T : IModule => (IModuleCatalog)global::Prism.Modularity.IModuleCatalogExtensions.AddModule<T>(catalog, name, mode, dependsOn);
    }
}
