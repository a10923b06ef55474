// A stand-in for Prism.Forms on this machine: navigation by registered name from one page (or from the
// main page): pages made by the container, pushed, shown modally, set as detail or main page, and told of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Behaviors;
using Prism.Common;
using Prism.Ioc;
using Prism.Logging;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class PageNavigationService : INavigationService, IPageAware
    {
        protected readonly IContainerExtension _container;
        protected readonly IApplicationProvider _applicationProvider;
        protected readonly IPageBehaviorFactory _pageBehaviorFactory;
        protected readonly ILoggerFacade _logger;
        protected Page _page;

        public PageNavigationService(IContainerExtension container, IApplicationProvider applicationProvider, IPageBehaviorFactory pageBehaviorFactory, ILoggerFacade logger)
        {
            _container = container;
            _applicationProvider = applicationProvider;
            _pageBehaviorFactory = pageBehaviorFactory;
            _logger = logger;
        }

        /// <summary>
        /// Device while no navigation of the service is under way, so pages popped by the back
        /// button can be told apart.
        /// </summary>
        protected internal static PageNavigationSource NavigationSource { get; protected set; } = PageNavigationSource.Device;

        Page IPageAware.Page
        {
            get => _page;
            set => _page = value;
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public virtual Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackInternal(parameters, null, true);

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public virtual Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateInternal(name, parameters, null, true);

        protected virtual Page GetCurrentPage() => _page ?? _applicationProvider.MainPage;

        /// <summary>
        /// Pops the current page, from the navigation stack or, at the root of it or without one,
        /// from the modal stack; then the page under it is navigated to and the popped page destroyed.
        /// </summary>
        protected virtual async Task<INavigationResult> GoBackInternal(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var result = new NavigationResult();
            try
            {
                NavigationSource = PageNavigationSource.NavigationService;

                // Unlike Prism.Forms, which first asks a page that implements IConfirmNavigation
                // or IConfirmNavigationAsync whether it may be left and returns a failed result if
                // it says no, this stub never asks before it pops or navigates. The same holds in
                // NavigateInternal.
                var page = PageUtilities.GetDisplayedPage(GetCurrentPage());
                var segmentParameters = NavigationParameters.ForMode(parameters, NavigationMode.Back);
                var useModalForPop = useModalNavigation ?? !(page.Parent is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Count > 1);
                var previousPage = GetOnNavigatedToTarget(page, useModalForPop);

                var poppedPage = useModalForPop
                    ? await page.Navigation.PopModalAsync(animated)
                    : await page.Navigation.PopAsync(animated);

                if (poppedPage != null)
                {
                    PageUtilities.OnNavigatedFrom(page, segmentParameters);
                    PageUtilities.OnNavigatedTo(previousPage, segmentParameters);
                    PageUtilities.DestroyPage(poppedPage);
                    result.Success = true;
                }
                else
                {
                    result.Exception = new InvalidOperationException("There is no page to go back to.");
                }
            }
            catch (Exception e)
            {
                _logger?.Log(e.ToString(), Category.Exception, Priority.High);
                result.Exception = e;
            }
            finally
            {
                NavigationSource = PageNavigationSource.Device;
            }

            return result;
        }

        /// <summary>
        /// Pops every page above the root of the current navigation stack; each is navigated from
        /// and destroyed, and the root is navigated to.
        /// </summary>
        protected virtual async Task<INavigationResult> GoBackToRootInternal(INavigationParameters parameters)
        {
            var result = new NavigationResult();
            try
            {
                NavigationSource = PageNavigationSource.NavigationService;

                var page = PageUtilities.GetDisplayedPage(GetCurrentPage());
                var segmentParameters = NavigationParameters.ForMode(parameters, NavigationMode.Back);
                var pagesToDestroy = page.Navigation.NavigationStack.Reverse().ToList();
                var root = pagesToDestroy.Last();
                pagesToDestroy.Remove(root);

                await page.Navigation.PopToRootAsync();

                foreach (var destroyPage in pagesToDestroy)
                {
                    PageUtilities.OnNavigatedFrom(destroyPage, segmentParameters);
                    PageUtilities.DestroyPage(destroyPage);
                }

                PageUtilities.OnNavigatedTo(root, segmentParameters);
                result.Success = true;
            }
            catch (Exception e)
            {
                _logger?.Log(e.ToString(), Category.Exception, Priority.High);
                result.Exception = e;
            }
            finally
            {
                NavigationSource = PageNavigationSource.Device;
            }

            return result;
        }

        /// <summary>
        /// Navigates along the names of a path ("A/B/C"); a path that starts with '/' replaces the
        /// main page.
        /// </summary>
        protected virtual async Task<INavigationResult> NavigateInternal(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var result = new NavigationResult();
            try
            {
                NavigationSource = PageNavigationSource.NavigationService;

                // Each segment is looked up whole as a registered name. Unlike Prism.Forms, this
                // stub reads no query string in a segment, so "A?id=1" is resolved as that entire
                // name and fails, and it takes no useModalNavigation or parameters from the
                // segment.
                var segments = new Queue<string>(name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                if (segments.Count == 0)
                    throw new ArgumentException("There is no page name to navigate to.", nameof(name));

                var segmentParameters = NavigationParameters.ForMode(parameters, NavigationMode.New);
                var currentPage = name.StartsWith("/") ? null : GetCurrentPage();
                await ProcessNavigation(currentPage, segments, segmentParameters, useModalNavigation, animated);
                result.Success = true;
            }
            catch (Exception e)
            {
                _logger?.Log(e.ToString(), Category.Exception, Priority.High);
                result.Exception = e;
            }
            finally
            {
                NavigationSource = PageNavigationSource.Device;
            }

            return result;
        }

        private async Task ProcessNavigation(Page currentPage, Queue<string> segments, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            if (segments.Count == 0)
                return;

            var nextSegment = segments.Dequeue();
            switch (currentPage)
            {
                case null:
                    await ProcessNavigationForRootPage(nextSegment, segments, parameters, animated);
                    break;
                case MasterDetailPage masterDetailPage when useModalNavigation != true:
                    await ProcessNavigationForMasterDetailPage(masterDetailPage, nextSegment, segments, parameters, animated);
                    break;
                case NavigationPage navigationPage when useModalNavigation != true:
                    await ProcessNavigationForNavigationPage(navigationPage, nextSegment, segments, parameters, animated, clearNavigationStack: true);
                    break;
                default:
                    await ProcessNavigationForContentPage(currentPage, nextSegment, segments, parameters, useModalNavigation, animated);
                    break;
            }
        }

        private async Task ProcessNavigationForRootPage(string nextSegment, Queue<string> segments, INavigationParameters parameters, bool animated)
        {
            var newPage = CreatePageFromSegment(nextSegment);
            var oldPage = _applicationProvider.MainPage;

            await DoNavigateAction(PageUtilities.GetDisplayedPage(oldPage), newPage, parameters, () =>
            {
                _applicationProvider.MainPage = newPage;
                return Task.CompletedTask;
            });
            PageUtilities.DestroyPage(oldPage);

            await ProcessNavigation(newPage, segments, parameters, null, animated);
        }

        /// <summary>
        /// Pushes onto the page's navigation page, or shows modally when the page has none (or
        /// when asked to).
        /// </summary>
        private async Task ProcessNavigationForContentPage(Page currentPage, string nextSegment, Queue<string> segments, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var nextPage = CreatePageFromSegment(nextSegment);
            var useModal = useModalNavigation ?? !(currentPage.Parent is NavigationPage);

            await DoNavigateAction(currentPage, nextPage, parameters, () => DoPush(currentPage, nextPage, useModal, animated));

            await ProcessNavigation(nextPage, segments, parameters, null, animated);
        }

        /// <summary>
        /// A detail of the same type is kept (a navigation page then takes the rest of the path as
        /// its only page); otherwise the new page becomes the detail and the old one is destroyed.
        /// </summary>
        private async Task ProcessNavigationForMasterDetailPage(MasterDetailPage currentPage, string nextSegment, Queue<string> segments, INavigationParameters parameters, bool animated)
        {
            var detail = currentPage.Detail;
            if (detail != null && detail.GetType() == PageNavigationRegistry.GetPageType(nextSegment))
            {
                currentPage.IsPresented = false;
                if (detail is NavigationPage navigationPage && segments.Count > 0)
                    await ProcessNavigationForNavigationPage(navigationPage, segments.Dequeue(), segments, parameters, animated, clearNavigationStack: true);
                else
                    await ProcessNavigation(detail, segments, parameters, null, animated);
                return;
            }

            var newDetail = CreatePageFromSegment(nextSegment);
            await DoNavigateAction(PageUtilities.GetDisplayedPage(detail), newDetail, parameters, () =>
            {
                currentPage.IsPresented = false;
                currentPage.Detail = newDetail;
                return Task.CompletedTask;
            });
            PageUtilities.DestroyPage(detail);

            await ProcessNavigation(newDetail, segments, parameters, null, animated);
        }

        private async Task ProcessNavigationForNavigationPage(NavigationPage currentPage, string nextSegment, Queue<string> segments, INavigationParameters parameters, bool animated, bool clearNavigationStack)
        {
            var nextPage = CreatePageFromSegment(nextSegment);
            var previousPages = currentPage.Navigation.NavigationStack.ToList();

            await DoNavigateAction(currentPage.CurrentPage, nextPage, parameters, async () =>
            {
                await currentPage.PushAsync(nextPage, animated);
                if (clearNavigationStack)
                {
                    foreach (var previousPage in previousPages)
                    {
                        currentPage.Navigation.RemovePage(previousPage);
                        PageUtilities.DestroyPage(previousPage);
                    }
                }
            });

            await ProcessNavigation(nextPage, segments, parameters, null, animated);
        }

        protected virtual Task DoPush(Page currentPage, Page page, bool useModalNavigation, bool animated)
        {
            return useModalNavigation
                ? currentPage.Navigation.PushModalAsync(page, animated)
                : currentPage.Navigation.PushAsync(page, animated);
        }

        /// <summary>
        /// The new page is initialized before it is shown; then the page left is navigated from
        /// and the new page navigated to.
        /// </summary>
        private static async Task DoNavigateAction(Page fromPage, Page toPage, INavigationParameters parameters, Func<Task> navigationAction)
        {
            await PageUtilities.OnInitializedAsync(toPage, parameters);
            await navigationAction();
            PageUtilities.OnNavigatedFrom(fromPage, parameters);
            PageUtilities.OnNavigatedTo(toPage, parameters);
        }

        private Page GetOnNavigatedToTarget(Page page, bool useModalNavigation)
        {
            if (useModalNavigation)
            {
                var mainPage = _applicationProvider.MainPage;
                var modalStack = mainPage.Navigation.ModalStack;
                return PageUtilities.GetDisplayedPage(modalStack.Count > 1 ? modalStack[modalStack.Count - 2] : mainPage);
            }

            var navigationStack = page.Navigation.NavigationStack;
            return navigationStack.Count > 1 ? PageUtilities.GetDisplayedPage(navigationStack[navigationStack.Count - 2]) : null;
        }

        /// <summary>
        /// The page registered under the name, made by the container, with the page behaviors and
        /// (unless it already has a binding context or says otherwise) its view model.
        /// </summary>
        protected virtual Page CreatePageFromSegment(string segment)
        {
            if (!(_container.Resolve(typeof(object), segment) is Page page))
                throw new InvalidOperationException($"No page is registered for navigation under the name {segment}.");

            ConfigurePage(page);
            return page;
        }

        private void ConfigurePage(Page page)
        {
            _pageBehaviorFactory?.ApplyPageBehaviors(page);
            if (page.BindingContext == null && ViewModelLocator.GetAutowireViewModel(page) == null)
                ViewModelLocator.SetAutowireViewModel(page, true);

            switch (page)
            {
                case MasterDetailPage masterDetailPage:
                    if (masterDetailPage.Master != null)
                        ConfigurePage(masterDetailPage.Master);
                    if (masterDetailPage.Detail != null)
                        ConfigurePage(masterDetailPage.Detail);
                    break;
                case NavigationPage navigationPage:
                    foreach (var child in navigationPage.Navigation.NavigationStack)
                        ConfigurePage(child);
                    break;
                case MultiPage<Page> multiPage:
                    foreach (var child in multiPage.Children)
                        ConfigurePage(child);
                    break;
            }
        }
    }
}
