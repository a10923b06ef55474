// A stand-in for Prism.Plugin.Popups on this machine: registering the popup navigation, and the page shown.
using Prism.Behaviors;
using Prism.Common;
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Prism.Plugin.Popups
{
    public static class PopupRegistrationExtensions
    {
        /// <summary>
        /// Navigation services and page behaviors that know popups, over the application's popup
        /// stack.
        /// </summary>
        public static void RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(PopupNavigation.Instance);
            containerRegistry.Register<INavigationService, PopupPageNavigationService>(PrismApplicationBase.NavigationServiceName);
            containerRegistry.RegisterSingleton<IPageBehaviorFactory, PopupPageBehaviorFactory>();
        }
    }
}

namespace Prism.Plugin.Popups.Extensions
{
    public static class PageExtensions
    {
        /// <summary>
        /// The page the user sees inside a container page, or the page itself.
        /// </summary>
        public static Page GetDisplayedPage(this Page page) => PageUtilities.GetDisplayedPage(page);
    }
}
