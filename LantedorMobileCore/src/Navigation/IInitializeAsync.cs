using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Navigation
{
    /// <summary>
    /// Allows asynchronous initialization with navigation parameters
    /// </summary>
    public interface IInitializeAsync : Prism.Navigation.IInitializeAsync
    {
        /// <summary>
        /// Overload that takes this app's NavigationParameters.
        /// </summary>
        Task InitializeAsync(NavigationParameters parameters);
    }
}
