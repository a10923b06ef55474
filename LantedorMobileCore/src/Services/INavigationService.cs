using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Pages are addressed by Guid or by name.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Check if a navigation is in progress
        /// </summary>
        bool IsNavigating { get; }

        PageViewModelBase GetActivePage();

        /// <summary>
        /// Gets the current path from navigation uri
        /// </summary>
        /// <returns></returns>
        string GetNavigationUriPath();

        Task<INavigationResult> GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>
        /// Go back to the beginning of navigation
        /// </summary>
        Task<INavigationResult> GoBackToRootAsync(NavigationParameters parameters = null);

        Task<INavigationResult> NavigateAsync(Guid pageId, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>
        /// The result comes back through TaskCompletionNavigationParameters.
        /// </summary>
        Task<INavigationResult<T>> NavigateAsyncWithResult<T>(
            string name, TaskCompletionNavigationParameters<T> parameters,
            bool animated = true);
    }
}
