namespace Lantedor.Mobile.Core.Modules
{
    /// <summary>
    /// A module of the app; see <see cref="ModuleBase"/>.
    /// </summary>
    public interface IModule : Prism.Modularity.IModule
    {
    }
}
