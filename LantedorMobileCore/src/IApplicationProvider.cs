namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Gives the application's main page; see <see cref="ApplicationProvider"/>.
    /// </summary>
    public interface IApplicationProvider : Prism.Common.IApplicationProvider
    {
    }
}
