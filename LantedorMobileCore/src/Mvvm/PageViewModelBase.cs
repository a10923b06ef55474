/*
 * Extends the shared view model with page-level behaviour. Each navigation, initialization,
 * connection, sleep and resume notification is handled here and then passed on to the view models
 * bound inside the page, found by the GetChildren override that starts from this view model's
 * registered page. IsDisplayed, true between OnAppearing and OnDisappearing, gates
 * ActivateNavigationService. Children are notified one after another, each awaited before the
 * next.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Mvvm
{
    public abstract class PageViewModelBase : ViewModelBase, IRotateAware
    {
        #region Fields

        private string _title;

        #endregion

        #region Properties

        /// <summary>
        /// Lets ActivateNavigationService act only while the page is shown, so a navigation that
        /// arrives before OnAppearing does not make this the active page; OnAppearing then
        /// activates it.
        /// </summary>
        protected bool IsDisplayed { get; set; }

        protected internal INavigationService NavigationService { get; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Defaults to true on tablets only; subclasses override it to allow landscape elsewhere.
        /// </summary>
        public virtual bool SupportsLandscape => Device.Idiom == TargetIdiom.Tablet;

        #endregion

        #region Constructor

        protected PageViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        #endregion

        #region Methods

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);

            foreach (var childViewModel in GetChildren<INavigatedAware>(true))
            {
                await childViewModel.OnNavigatedFrom(parameters);
            }

            // Cleared again after the children finish, because the base call cleared it before
            // they ran.
            IsBusy = false;
        }

        /// <summary>
        /// The orientation message goes out before the children run. Passing true makes GetChildren
        /// return only bound view models, not the elements themselves.
        /// </summary>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Force the page to re-set the screen orientation
            MessagingCenter.Send(this, "SupportedOrientationsChange");

            // Takes effect only if OnAppearing has already set IsDisplayed.
            ActivateNavigationService();

            foreach (var childViewModel in GetChildren<INavigatedAware>(true))
            {
                await childViewModel.OnNavigatedTo(parameters);
            }
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            foreach (var childViewModel in GetChildren<IInitializeAsync>(true))
            {
                await childViewModel.InitializeAsync(parameters);
            }
        }

        public override void OnAppearing()
        {
            IsDisplayed = true;

            ActivateNavigationService();
        }

        public override void OnDisappearing()
        {
            DeactivateNavigationService();

            IsDisplayed = false;
        }

        /// <summary>
        /// Does not call the base, which would only clear IsBusy as is done here.
        /// </summary>
        public override void OnConnected(ConnectionInfo info)
        {
            IsBusy = false;

            foreach (var childViewModel in GetChildren<IConnectionAware>(true))
            {
                childViewModel.OnConnected(info);
            }
        }

        public override void OnDisconnected()
        {
            IsBusy = false;

            foreach (var childViewModel in GetChildren<IConnectionAware>(true))
            {
                childViewModel.OnDisconnected();
            }
        }

        public override void OnSleep()
        {
            foreach (var childViewModel in GetChildren<ISuspendAware>(true))
            {
                childViewModel.OnSleep();
            }
        }

        public override void OnResume()
        {
            foreach (var childViewModel in GetChildren<ISuspendAware>(true))
            {
                childViewModel.OnResume();
            }
        }

        protected virtual void ActivateNavigationService()
        {
            // Does nothing when the navigation service does not implement IPageNavigationAware.
            if (IsDisplayed && NavigationService is IPageNavigationAware navigationService)
            {
                navigationService.SetActivePage(this);
            }
        }

        protected virtual void DeactivateNavigationService()
        {
            // Unlike activation, deactivation ignores IsDisplayed.
            if (NavigationService is IPageNavigationAware navigationService)
            {
                navigationService.Deactivate();
            }
        }

        /// <summary>
        /// The walk's root is the page, or its Content for a ContentPage. A registered element that
        /// is not a Page makes GetPage return null, which yields an empty sequence. Because this is
        /// an iterator, the walk runs again on each enumeration.
        /// </summary>
        protected override IEnumerable<T> GetChildren<T>(bool onlyReturnViewModels = true)
        {
            var view = GetCurrentPage();
            if (view == null)
            {
                yield break;
            }

            Element childElement = view;
            if (view is ContentPage contentPage)
            {
                childElement = contentPage.Content;
            }

            foreach (var childViewModel in GetChildren<T>(view, childElement, onlyReturnViewModels))
            {
                yield return childViewModel;
            }
        }

        private Page GetCurrentPage()
        {
            var ret = ViewModelHelper.GetPage(this);

            if (ret is MasterDetailPage md)
            {
                // If we are in MasterDetailPage, BindingContext of the MasterDetailPage is ViewModel of the Master page
                // but there could also be some children for the Details page. We need to make sure we get those children
                // that are sitting in the Details section
                ret = md.Detail;
            }

            return ret;
        }

        #endregion
    }
}
