namespace Lantedor.Mobile.Core.Container
{
    /// <summary>
    /// The resolutions of the app's container; see <see cref="ContainerExtension"/>.
    /// </summary>
    public interface IContainerProvider : Prism.Ioc.IContainerProvider
    {
    }
}
