// A stand-in for Prism.Forms on this machine: what every page that navigation makes is given.
using System;
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public interface IPageBehaviorFactory
    {
        void ApplyPageBehaviors(Page page);
    }

    public class PageBehaviorFactory : IPageBehaviorFactory
    {
        /// <summary>
        /// Every page passes its appearing and disappearing on to itself and its view model; a
        /// navigation page also handles the pages the device's back button pops.
        /// </summary>
        public virtual void ApplyPageBehaviors(Page page)
        {
            page.Behaviors.Add(new PageLifeCycleAwareBehavior());

            if (page is NavigationPage)
                page.Behaviors.Add(new NavigationPageSystemGoBackBehavior());
        }
    }

    public class PageLifeCycleAwareBehavior : Behavior<Page>
    {
        protected override void OnAttachedTo(Page page)
        {
            base.OnAttachedTo(page);
            page.Appearing += OnAppearing;
            page.Disappearing += OnDisappearing;
        }

        protected override void OnDetachingFrom(Page page)
        {
            base.OnDetachingFrom(page);
            page.Appearing -= OnAppearing;
            page.Disappearing -= OnDisappearing;
        }

        private static void OnAppearing(object sender, EventArgs e) => PageUtilities.OnPageLifecycle((Page)sender, appearing: true);

        private static void OnDisappearing(object sender, EventArgs e) => PageUtilities.OnPageLifecycle((Page)sender, appearing: false);
    }

    /// <summary>
    /// A page popped by the device, not by the navigation service, is navigated from and destroyed,
    /// and the page under it is navigated to.
    /// </summary>
    public class NavigationPageSystemGoBackBehavior : Behavior<NavigationPage>
    {
        protected override void OnAttachedTo(NavigationPage page)
        {
            base.OnAttachedTo(page);
            page.Popped += OnPopped;
        }

        protected override void OnDetachingFrom(NavigationPage page)
        {
            base.OnDetachingFrom(page);
            page.Popped -= OnPopped;
        }

        private static void OnPopped(object sender, NavigationEventArgs e)
        {
            if (PageNavigationService.NavigationSource != PageNavigationSource.Device)
                return;

            var parameters = NavigationParameters.ForMode(null, NavigationMode.Back);
            PageUtilities.OnNavigatedFrom(e.Page, parameters);
            PageUtilities.OnNavigatedTo(PageUtilities.GetDisplayedPage(((NavigationPage)sender).CurrentPage), parameters);
            PageUtilities.DestroyPage(e.Page);
        }
    }
}
