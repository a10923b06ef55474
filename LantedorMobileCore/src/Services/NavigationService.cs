/*
 * Routes navigation requests from a view model to a per-page Prism PageNavigationService and
 * tracks which service is active. A page registers itself, either at once or when its binding
 * context becomes a PageViewModelBase, and that creates its own page service. A view instead
 * borrows the service of its parent page's view model. The static ActivePageNavigationService is
 * shared by every instance and reassigned on each navigation and activation, so an instance
 * without its own service falls back to it, then to the default. Each navigation does nothing
 * unless the chosen service is active, and it stamps the destination, modality and animation flags
 * into the parameters before delegating.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using MvvmNavigationParameters = Lantedor.Mobile.Core.Navigation.NavigationParameters;

namespace Lantedor.Mobile.Core.Services
{
    public class NavigationService : INavigationService, IPageNavigationAware
    {
        #region Attributes
     
        private readonly IContainerExtension _containerExtension;
        /// <summary>
        /// Stays null until RegisterPage creates a service or RegisterView borrows the parent
        /// page's one; while null, the PageNavigationService property falls back to the shared
        /// services.
        /// </summary>
        private PageNavigationService _pageNavigationService;
        /// <summary>
        /// Shared across all NavigationService instances: whichever service last navigated or was
        /// activated becomes the fallback for instances without their own.
        /// </summary>
        internal static PageNavigationService ActivePageNavigationService;
        private ViewModelBase _owner;
        /// <summary>
        /// Static page-id-to-name map shared by the whole app; the first name registered for an id
        /// is kept.
        /// </summary>
        private static readonly Dictionary<string, string> PageIdToName = new Dictionary<string, string>();

        #endregion

        #region Properties

        /// <summary>
        /// Reports false when no service can be resolved at all.
        /// </summary>
        public bool IsNavigating => PageNavigationService?.IsNavigating ?? false;

        /// <summary>
        /// The default navigation service used by the application.
        /// </summary>
        internal PageNavigationService DefaultPageNavigationService { get; set; }

        /// <summary>
        /// The current navigation service. Can be the default or the one used by the popup.
        /// </summary>
        private PageNavigationService PageNavigationService => _pageNavigationService ?? ActivePageNavigationService ?? DefaultPageNavigationService;

        #endregion

        #region Constructor

        public NavigationService(IContainerExtension containerExtension)
        {
            _containerExtension = containerExtension;
        }

        #endregion
        
        #region Event handlers

        /// <summary>
        /// Acts only on the first binding-context change: it detaches itself even when the new
        /// context is not a PageViewModelBase, so later changes create no service.
        /// </summary>
        private void OnPageBindingContextChanged(object sender, EventArgs e)
        {
            if (sender is Page page)
            {
                if (page.BindingContext is PageViewModelBase viewModel)
                {
                    CreatePageNavigationService(page, viewModel);
                }
                page.BindingContextChanged -= OnPageBindingContextChanged;
            }
        }

        /// <summary>
        /// One-shot like the page handler: after the first change the view is no longer watched,
        /// whatever its new binding context is.
        /// </summary>
        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            if (sender is View view)
            {
                if (view.BindingContext is ViewModelBase viewModel)
                {
                    GetPageNavigationService(view, viewModel);
                }
                view.BindingContextChanged -= OnViewBindingContextChanged;
            }
        }

        #endregion

        #region INavigationService Members

        /// <summary>
        /// Activate and Deactivate affect only this instance's own service, never the shared
        /// fallbacks.
        /// </summary>
        public void Activate()
        {
            _pageNavigationService?.Activate();
        }

        public void Deactivate()
        {
            _pageNavigationService?.Deactivate();
        }
        
        /// <summary>
        /// The target service is resolved at call time through the fallback chain, so the same
        /// instance can act on different pages over time.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync(MvvmNavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            return await GoBackAsync(PageNavigationService, parameters, useModalNavigation, animated).ConfigureAwait(false);
        }

        public async Task<INavigationResult> GoBackToRootAsync(MvvmNavigationParameters parameters = null)
        {
            return await GoBackToRootAsync(PageNavigationService, parameters).ConfigureAwait(false);
        }


        /// <summary>
        /// Reads the shared active service, not this instance's, so every instance returns the same
        /// view model.
        /// </summary>
        public PageViewModelBase GetActivePage()
        {
            return ActivePageNavigationService?.PageViewModel;
        }

        public string GetNavigationUriPath()
        {
            return PageNavigationService.GetNavigationUriPath();
        }
        
        public Task<INavigationResult> NavigateAsync(Guid pageId, MvvmNavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            // The "B" format gives a braced, hyphenated guid, for example
            // {01234567-89AB-CDEF-0123-456789ABCDEF} once upper-cased, and that string is passed
            // on as the page name.
            var name = pageId.ToString("B").ToUpper(); //Display as guid
            return NavigateAsync(name, parameters, useModalNavigation, animated);
        }

        public async Task<INavigationResult> NavigateAsync(string name, MvvmNavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {   
            return await NavigateAsync(PageNavigationService, name, parameters, useModalNavigation, animated).ConfigureAwait(false);
        }

        public async Task<INavigationResult<T>> NavigateAsyncWithResult<T>(string name, Navigation.TaskCompletionNavigationParameters<T> parameters, bool animated = true)
        {
            return await NavigateAsyncWithResult(PageNavigationService, name, parameters, animated);
        }

        /// <summary>
        /// A null page is ignored; a page without a PageViewModelBase context gets its service only
        /// once that context is set.
        /// </summary>
        public void RegisterPage(Page page)
        {
            if (page != null)
            {
                if (page.BindingContext is PageViewModelBase viewModel)
                {
                    CreatePageNavigationService(page, viewModel);
                }
                else
                {
                    page.BindingContextChanged += OnPageBindingContextChanged;
                }
            }
        }

        public static void AssociatePageIdToName(string id, string pageName)
        {
            // Duplicate ids are ignored rather than overwriting or throwing.
            if (!PageIdToName.ContainsKey(id)) PageIdToName.Add(id, pageName);
        }

        public static string GetPageNameFromId(string id)
        {
            // A null or unknown id yields string.Empty rather than null.
            if (id is null || !PageIdToName.TryGetValue(id, out var pageName))
            {
                return string.Empty;
            }

            return pageName;
        }

        public void RegisterView(View view)
        {   
            if (view.BindingContext is ViewModelBase viewModel)
            {
                GetPageNavigationService(view, viewModel);
            }
            else
            {
                view.BindingContextChanged += OnViewBindingContextChanged;
            }
        }

        public void SetActivePage(PageViewModelBase viewModel)
        {
            // Switches only when this instance's own service is inactive or is not already the
            // shared active one.
            if (_pageNavigationService?.IsActive != true || ActivePageNavigationService != _pageNavigationService)
            {
                Application.Current.Trace("Debug", "Active page: " + viewModel.GetType().Name, methodName: "SetActivePage");
                // The cast requires the view model's NavigationService to be this concrete class.
                // Activate then acts on this instance's own service.
                ActivePageNavigationService = ((NavigationService)viewModel.NavigationService).PageNavigationService;
                Activate();
            }
        }

        #endregion

        #region INavigationService private implementation

        private void CreatePageNavigationService(Page page, PageViewModelBase viewModel)
        {
            // The container builds a service bound to this page; the cast requires it to be a
            // PageNavigationService.
            _pageNavigationService = (PageNavigationService)_containerExtension.CreateNavigationService(page);
            _pageNavigationService.PageViewModel = viewModel;
            _owner = viewModel;
        }

        /// <summary>
        /// Back navigation passes a null destination; an inactive or missing service yields a fresh
        /// NavigationResult without navigating.
        /// </summary>
        private async Task<INavigationResult> GoBackAsync(PageNavigationService pageNavigationService, MvvmNavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            // Only perform actions if the page is active
            if (pageNavigationService?.IsActive != true)
                return new NavigationResult();

            parameters = UpdateNavigationParameters(parameters, null, useModalNavigation ?? false, animated);

            // Recording the service as active before delegating makes it the fallback for
            // instances that have no service of their own.
            ActivePageNavigationService = pageNavigationService;
            return await ActivePageNavigationService.GoBackAsync(parameters, useModalNavigation, animated).ConfigureAwait(false);
        }

        private async Task<INavigationResult> GoBackToRootAsync(PageNavigationService pageNavigationService, MvvmNavigationParameters parameters = null)
        {
            // Only perform actions if the page is active
            if (pageNavigationService?.IsActive != true)
                return new NavigationResult();

            // Dismiss all popups before popping all pages
            Page topPage = pageNavigationService.GetTopPage();
            // Popups are closed one at a time, non-modal and unanimated, through the public
            // GoBackAsync, which resolves its service through the fallback chain rather than using
            // the argument.
            while (topPage is PopupPage)
            {
                await GoBackAsync(useModalNavigation: false, animated: false).ConfigureAwait(false);

                topPage = pageNavigationService.GetTopPage();
            }

            // Pop all modal pages
            int modalCount = PageNavigationService.MainPage.Navigation.ModalStack.Count;
            // The modal stack size is read once, so for example two modal pages lead to exactly
            // two modal back navigations before the root pop.
            if (modalCount > 0)
            {
                for (int i = 0; i < modalCount; i++)
                {
                    await GoBackAsync(useModalNavigation: true, animated: false).ConfigureAwait(false);                    
                }
            }

            // The final root pop always runs non-modal and unanimated with no destination.
            parameters = UpdateNavigationParameters(parameters, null, false, false);

            ActivePageNavigationService = PageNavigationService;            
            return await ActivePageNavigationService.GoBackToRootAsync(parameters).ConfigureAwait(false);
        }

        /// <summary>
        /// A view shares its parent page's service only when a parent page view model exists and it
        /// returns a page. Otherwise _pageNavigationService keeps its value and the fallback chain
        /// applies.
        /// </summary>
        private void GetPageNavigationService(View view, ViewModelBase viewModel)
        {
            var parent = view.GetParentPageViewModel();
            if (parent != null)
            {
                Page page = parent.GetPage();
                if (page != null)
                {
                    _pageNavigationService = ((NavigationService)parent.NavigationService).PageNavigationService;
                }
            }

            _owner = viewModel;
        }

        /// <summary>
        /// Sets the destination name and the flags in the parameters, falling back to non-modal
        /// when useModalNavigation is null, then makes this service the active one and delegates.
        /// </summary>
        private async Task<INavigationResult> NavigateAsync(PageNavigationService pageNavigationService, string name, MvvmNavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            // Only perform actions if the page is active
            if (pageNavigationService?.IsActive != true)
                return new NavigationResult();

            parameters = UpdateNavigationParameters(parameters, name, useModalNavigation ?? false, animated);

            ActivePageNavigationService = pageNavigationService;
            return await ActivePageNavigationService.NavigateAsync(name, parameters, useModalNavigation, animated).ConfigureAwait(false);
        }

        /// <summary>
        /// Always navigates modally, then waits until the destination completes
        /// parameters.TaskCompletion before popping the modal page. If the service is inactive,
        /// parameters is null or navigation does not succeed, Result is default(T), for example
        /// false for bool.
        /// </summary>
        private async Task<INavigationResult<T>> NavigateAsyncWithResult<T>(PageNavigationService pageNavigationService, string name, Navigation.TaskCompletionNavigationParameters<T> parameters, bool animated = true)
        {
            var result = default(T);

            // Only perform actions if the page is active
            if (pageNavigationService?.IsActive != true || parameters == null)
                return new NavigationResult<T>(result);

            // The cast back holds because UpdateNavigationParameters returns the same non-null
            // instance it received.
            parameters = (Navigation.TaskCompletionNavigationParameters<T>)UpdateNavigationParameters(parameters, name, true, animated);
            var navigationResult = await NavigateAsync(pageNavigationService, name, parameters, true, animated).ConfigureAwait(false);
            if (navigationResult?.Success != true)
                return new NavigationResult<T>(result, navigationResult);
            // No timeout applies: this await lasts until the destination page sets the task's
            // result.
            result = await parameters.TaskCompletion.Task.ConfigureAwait(false);

            // The pop uses whichever service is active after navigating, and the returned outcome
            // is still the forward navigation's.
            await GoBackAsync(ActivePageNavigationService, useModalNavigation: true, animated: animated).ConfigureAwait(false);
            return new NavigationResult<T>(result, navigationResult);
        }

        /// <summary>
        /// Mutates and returns the caller's instance, overwriting any DestinationPage,
        /// IsNavigationModal and IsNavigationAnimated already set; a null argument gets a new
        /// instance.
        /// </summary>
        private MvvmNavigationParameters UpdateNavigationParameters(MvvmNavigationParameters parameters, string destination, bool useModalNavigation, bool animated)
        {
            if (parameters == null)
                parameters = new MvvmNavigationParameters();

            parameters.DestinationPage = destination;
            parameters.IsNavigationModal = useModalNavigation;
            parameters.IsNavigationAnimated = animated;
            return parameters;
        }
        #endregion
    }
}
