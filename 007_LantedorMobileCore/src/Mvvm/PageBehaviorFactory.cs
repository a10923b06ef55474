using Prism.Common;
using Prism.Plugin.Popups;
using Rg.Plugins.Popup.Contracts;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Adds nothing to the popup-aware base and exposes it through IPageBehaviorFactory.
    /// </summary>
    public class PageBehaviorFactory : PopupPageBehaviorFactory, IPageBehaviorFactory
    {
        public PageBehaviorFactory(IPopupNavigation popupNavigation, IApplicationProvider applicationProvider) : base(popupNavigation, applicationProvider)
        {
        }
    }
}
