// A stand-in for Prism.Forms on this machine: tells pages and their view models of navigation, and tears pages down.
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>
        /// Calls the action on the view, then on its view model, each when it implements T.
        /// </summary>
        public static void InvokeViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT)
                action(viewAsT);

            if (view is BindableObject element && element.BindingContext is T viewModelAsT && !ReferenceEquals(view, viewModelAsT))
                action(viewModelAsT);
        }

        public static async Task InvokeViewAndViewModelActionAsync<T>(object view, Func<T, Task> action) where T : class
        {
            if (view is T viewAsT)
                await action(viewAsT);

            if (view is BindableObject element && element.BindingContext is T viewModelAsT && !ReferenceEquals(view, viewModelAsT))
                await action(viewModelAsT);
        }

        public static Task OnInitializedAsync(Page page, INavigationParameters parameters)
        {
            return page == null
                ? Task.CompletedTask
                : InvokeViewAndViewModelActionAsync<IInitializeAsync>(page, v => v.InitializeAsync(parameters));
        }

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            if (page != null)
                InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedFrom(parameters));
        }

        public static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            if (page != null)
                InvokeViewAndViewModelAction<INavigatedAware>(page, v => v.OnNavigatedTo(parameters));

            // The selected tab of a tabbed page is told too, when it has a view model of its own.
            if (page is TabbedPage tabbedPage && tabbedPage.CurrentPage?.BindingContext != tabbedPage.BindingContext)
                OnNavigatedTo(GetDisplayedPage(tabbedPage.CurrentPage), parameters);
        }

        /// <summary>
        /// Destroys the child pages first, then the page and its view model, and lets go of them.
        /// </summary>
        public static void DestroyPage(Page page)
        {
            if (page == null)
                return;

            switch (page)
            {
                case MasterDetailPage masterDetailPage:
                    DestroyPage(masterDetailPage.Master);
                    DestroyPage(masterDetailPage.Detail);
                    break;
                case NavigationPage navigationPage:
                    foreach (var child in navigationPage.Navigation.NavigationStack.Reverse().ToList())
                        DestroyPage(child);
                    break;
                case MultiPage<Page> multiPage:
                    foreach (var child in multiPage.Children.Reverse().ToList())
                        DestroyPage(child);
                    break;
            }

            InvokeViewAndViewModelAction<IDestructible>(page, v => v.Destroy());
            page.Behaviors.Clear();
            page.BindingContext = null;
        }

        /// <summary>
        /// The page the user sees inside a container page, or the page itself.
        /// </summary>
        public static Page GetDisplayedPage(Page page)
        {
            switch (page)
            {
                case MasterDetailPage masterDetailPage:
                    return GetDisplayedPage(masterDetailPage.Detail);
                case NavigationPage navigationPage:
                    return GetDisplayedPage(navigationPage.CurrentPage);
                case MultiPage<Page> multiPage:
                    return GetDisplayedPage(multiPage.CurrentPage);
                default:
                    return page;
            }
        }

        internal static void OnPageLifecycle(Page page, bool appearing)
        {
            InvokeViewAndViewModelAction<IPageLifecycleAware>(page, v =>
            {
                if (appearing)
                    v.OnAppearing();
                else
                    v.OnDisappearing();
            });
        }
    }
}
