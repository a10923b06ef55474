namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// Loads the modules of the catalog; see <see cref="ModuleManager"/>.
    /// </summary>
    public interface IModuleManager : Prism.Modularity.IModuleManager
    {
    }
}
