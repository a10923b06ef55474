/*
 * Builds on the page behavior factory of Prism's popup plugin and adds one method for navigation
 * pages that navigation did not create.
 */
using Prism.Behaviors;
using Prism.Common;
using Prism.Plugin.Popups;
using Rg.Plugins.Popup.Contracts;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// The popup-aware base exposed through IPageBehaviorFactory.
    /// </summary>
    public class PageBehaviorFactory : PopupPageBehaviorFactory, IPageBehaviorFactory
    {
        public PageBehaviorFactory(IPopupNavigation popupNavigation, IApplicationProvider applicationProvider) : base(popupNavigation, applicationProvider)
        {
        }

        public void ApplyNavigationPageBehaviors(Xamarin.Forms.NavigationPage page)
        {
            // Each call adds a new instance, so calling it twice on one page gives that page two.
            page.Behaviors.Add(new NavigationPageSystemGoBackBehavior());
        }
    }
}
