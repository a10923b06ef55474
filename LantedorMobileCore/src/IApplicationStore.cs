namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// The application's stored properties; see <see cref="ApplicationStore"/>.
    /// </summary>
    public interface IApplicationStore : Prism.AppModel.IApplicationStore
    {
    }
}
