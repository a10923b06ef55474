// A stand-in for Prism.Forms on this machine: navigation services for a page, and the path of names to a page.
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public static class NavigationServiceExtensions
    {
        /// <summary>
        /// A new navigation service, as registered for the application, that navigates from the
        /// page (from the main page when the page is null).
        /// </summary>
        public static INavigationService CreateNavigationService(this IContainerProvider container, Page page)
        {
            var navigationService = (INavigationService)container.Resolve(typeof(INavigationService), PrismApplicationBase.NavigationServiceName);
            if (navigationService is IPageAware pageAware)
                pageAware.Page = page;
            return navigationService;
        }

        /// <summary>
        /// The registered names of the pages from the main page down to the service's page, as
        /// "/A/B/C"; a page shown modally is marked "?useModalNavigation=true".
        /// </summary>
        public static string GetNavigationUriPath(this INavigationService navigationService)
        {
            var mainPage = Application.Current?.MainPage;
            var page = (navigationService as IPageAware)?.Page ?? mainPage;
            var segments = new Stack<string>();
            while (page != null)
            {
                switch (page.Parent)
                {
                    case NavigationPage navigationPage:
                        var stack = navigationPage.Navigation.NavigationStack.ToList();
                        for (var i = stack.IndexOf(page); i >= 0; i--)
                            segments.Push(GetSegmentName(stack[i]));
                        page = navigationPage;
                        break;
                    case Page parentPage:
                        segments.Push(GetSegmentName(page));
                        page = parentPage;
                        break;
                    default:
                        var modalStack = mainPage?.Navigation.ModalStack.ToList() ?? new List<Page>();
                        var index = modalStack.IndexOf(page);
                        segments.Push(GetSegmentName(page) + (index >= 0 ? "?useModalNavigation=true" : string.Empty));
                        page = index < 0 ? null : index > 0 ? modalStack[index - 1] : mainPage;
                        break;
                }
            }

            return "/" + string.Join("/", segments);
        }

        private static string GetSegmentName(Page page) => PageNavigationRegistry.GetPageName(page.GetType()) ?? page.GetType().Name;
    }
}
