namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// The catalog of the app's modules; see <see cref="ModuleCatalog"/>.
    /// </summary>
    public interface IModuleCatalog : Prism.Modularity.IModuleCatalog
    {
    }
}
