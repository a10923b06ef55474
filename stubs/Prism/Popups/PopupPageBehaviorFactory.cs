// A stand-in for Prism.Plugin.Popups on this machine: page behaviors that also handle popups closed by the
// device (back button or a touch outside).
using Prism.Behaviors;
using Prism.Common;
using Prism.Navigation;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Plugin.Popups
{
    public class PopupPageBehaviorFactory : PageBehaviorFactory
    {
        private readonly IPopupNavigation _popupNavigation;
        private readonly IApplicationProvider _applicationProvider;

        public PopupPageBehaviorFactory(IPopupNavigation popupNavigation, IApplicationProvider applicationProvider)
        {
            _popupNavigation = popupNavigation;
            _applicationProvider = applicationProvider;
        }

        public override void ApplyPageBehaviors(Page page)
        {
            base.ApplyPageBehaviors(page);

            if (page is PopupPage)
                page.Behaviors.Add(new PopupSystemGoBackBehavior(_popupNavigation, _applicationProvider));
        }

        /// <summary>
        /// The top popup, else the top modal page, else the page shown in the main page.
        /// </summary>
        internal static Page GetTopPage(IPopupNavigation popupNavigation, IApplicationProvider applicationProvider)
        {
            if (popupNavigation.PopupStack.Count > 0)
                return popupNavigation.PopupStack[popupNavigation.PopupStack.Count - 1];

            var mainPage = applicationProvider.MainPage;
            var modalStack = mainPage?.Navigation.ModalStack;
            return PageUtilities.GetDisplayedPage(modalStack?.Count > 0 ? modalStack[modalStack.Count - 1] : mainPage);
        }

        private sealed class PopupSystemGoBackBehavior : Behavior<PopupPage>
        {
            private readonly IPopupNavigation _popupNavigation;
            private readonly IApplicationProvider _applicationProvider;
            private PopupPage _page;

            public PopupSystemGoBackBehavior(IPopupNavigation popupNavigation, IApplicationProvider applicationProvider)
            {
                _popupNavigation = popupNavigation;
                _applicationProvider = applicationProvider;
            }

            protected override void OnAttachedTo(PopupPage page)
            {
                base.OnAttachedTo(page);
                _page = page;
                _popupNavigation.Popped += OnPopped;
            }

            protected override void OnDetachingFrom(PopupPage page)
            {
                base.OnDetachingFrom(page);
                _popupNavigation.Popped -= OnPopped;
                _page = null;
            }

            private void OnPopped(object sender, PopupNavigationEventArgs e)
            {
                if (e.Page != _page || PageNavigationService.NavigationSource != PageNavigationSource.Device)
                    return;

                var parameters = NavigationParameters.ForMode(null, NavigationMode.Back);
                PageUtilities.OnNavigatedFrom(e.Page, parameters);
                PageUtilities.OnNavigatedTo(GetTopPage(_popupNavigation, _applicationProvider), parameters);
                PageUtilities.DestroyPage(e.Page);
            }
        }
    }
}
