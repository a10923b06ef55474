// A stand-in for Prism.Plugin.Popups on this machine: navigation that shows popup pages over the current
// page and closes the top popup on going back.
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Behaviors;
using Prism.Common;
using Prism.Ioc;
using Prism.Logging;
using Prism.Navigation;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Plugin.Popups
{
    public class PopupPageNavigationService : PageNavigationService
    {
        protected readonly IPopupNavigation _popupNavigation;

        public PopupPageNavigationService(IPopupNavigation popupNavigation, IContainerExtension container, IApplicationProvider applicationProvider, IPageBehaviorFactory pageBehaviorFactory, ILoggerFacade logger)
            : base(container, applicationProvider, pageBehaviorFactory, logger)
        {
            _popupNavigation = popupNavigation;
        }

        /// <summary>
        /// With a popup on top, the popup is closed and the page under it navigated to; otherwise
        /// the usual going back.
        /// </summary>
        public override async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            if (!(_popupNavigation.PopupStack.LastOrDefault() is PopupPage popupPage))
                return await base.GoBackAsync(parameters);

            var result = new NavigationResult();
            try
            {
                NavigationSource = PageNavigationSource.NavigationService;

                var segmentParameters = NavigationParameters.ForMode(parameters, NavigationMode.Back);
                await _popupNavigation.RemovePageAsync(popupPage);

                PageUtilities.OnNavigatedFrom(popupPage, segmentParameters);
                PageUtilities.OnNavigatedTo(PopupPageBehaviorFactory.GetTopPage(_popupNavigation, _applicationProvider), segmentParameters);
                PageUtilities.DestroyPage(popupPage);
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
        /// A path from the root starts the pages anew: the popups over them close first.
        /// </summary>
        protected override async Task<INavigationResult> NavigateInternal(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            if (name.StartsWith("/"))
            {
                foreach (var popupPage in _popupNavigation.PopupStack.Reverse().ToList())
                {
                    await _popupNavigation.RemovePageAsync(popupPage, animated);
                    PageUtilities.DestroyPage(popupPage);
                }
            }

            return await base.NavigateInternal(name, parameters, useModalNavigation, animated);
        }

        protected override Task DoPush(Page currentPage, Page page, bool useModalNavigation, bool animated)
        {
            return page is PopupPage popupPage
                ? _popupNavigation.PushAsync(popupPage, animated)
                : base.DoPush(currentPage, page, useModalNavigation, animated);
        }
    }
}
