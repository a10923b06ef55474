using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Navigation
{
    /// <summary>
    /// Notified when navigating from or to an element
    /// </summary>
    public interface INavigatedAware : Prism.Navigation.INavigatedAware
    {
        /// <summary>
        /// Task-returning overloads that take this app's NavigationParameters.
        /// </summary>
        Task OnNavigatedFrom(NavigationParameters parameters);

        Task OnNavigatedTo(NavigationParameters parameters);
    }
}
