namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// Initializes the modules of the catalog; see <see cref="ModuleInitializer"/>.
    /// </summary>
    public interface IModuleInitializer : Prism.Modularity.IModuleInitializer
    {
    }
}
