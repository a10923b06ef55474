namespace Lantedor.Mobile.Core.Container
{
    /// <summary>
    /// The registrations of the app's container; see <see cref="ContainerExtension"/>.
    /// </summary>
    public interface IContainerRegistry : Prism.Ioc.IContainerRegistry
    {
    }
}
