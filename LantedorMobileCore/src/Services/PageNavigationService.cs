/*
 * Adds guards, error tracing and slow-navigation timing around Prism's popup-aware navigation.
 * Each public navigation method first checks IsActive and IsNavigating and returns a default
 * NavigationResult if either blocks it. Otherwise it sets IsNavigating for the duration, so
 * overlapping calls are dropped rather than queued. Parameters are converted to Prism's type, the
 * base navigation runs, and its result is converted back; failures and exceptions are traced
 * rather than thrown. A finally block always clears IsNavigating and passes the elapsed time to
 * TracePerformance.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Prism.Ioc;
using Prism.Logging;
using Prism.Navigation;
using Prism.Plugin.Popups;
using Prism.Plugin.Popups.Extensions;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using NavigationParameters = Lantedor.Mobile.Core.Navigation.NavigationParameters;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Application specific implementation of <see cref="Prism.Navigation.PageNavigationService"/>.
    /// </summary>
    public class PageNavigationService : PopupPageNavigationService
    {
        /// <summary>
        /// Cleared by Deactivate; while false, every navigation call returns at once without
        /// navigating.
        /// </summary>
        internal bool IsActive { get; set; } = true;

        /// <summary>
        /// True only while one of the three navigation methods is running. A second call made in
        /// that window is dropped, not queued.
        /// </summary>
        internal bool IsNavigating { get; private set; }

        internal PageViewModelBase PageViewModel { get; set; }

        /// <summary>
        /// Hides the inherited static with new and forwards to Prism's
        /// PageNavigationService.NavigationSource.
        /// </summary>
        internal new static PageNavigationSource NavigationSource => Prism.Navigation.PageNavigationService.NavigationSource;

        internal Xamarin.Forms.Page Page => _page;

        internal Xamarin.Forms.Page MainPage => _applicationProvider.MainPage;

        public PageNavigationService(
            IPopupNavigation popupNavigation,
            IContainerExtension container,
            IApplicationProvider applicationProvider,
            IPageBehaviorFactory pageBehaviorFactor,
            ILoggerFacade logger)
            : base(popupNavigation, container, applicationProvider, pageBehaviorFactor, logger)
        {
        }

        public async Task<INavigationResult> GoBackAsync(NavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            // Default result returned when the guard blocks the call or an exception is caught.
            INavigationResult result = new NavigationResult();

            if (!IsActive || IsNavigating)
            {
                return result;
            }

            var stopWatch = Stopwatch.StartNew();
            try
            {
                // Set inside the try here, unlike the other two methods, but the finally clears it
                // either way.
                IsNavigating = true;

                var prismParameters = parameters.ToPrismNavigationParameters();

                // A popup on top is closed through the popup-aware base GoBackAsync, which gets
                // neither useModalNavigation nor animated. Any other top page goes through
                // GoBackInternal with both.
                result = GetTopPage() switch
                {
                    PopupPage _ => (await base.GoBackAsync(prismParameters)).ToInternalNavigationResult(), 
                    _ => (await GoBackInternal(prismParameters, useModalNavigation, animated)).ToInternalNavigationResult()
                };

                if (!result.Success)
                {
                    Xamarin.Forms.Application.Current.Trace("Error", "GoBackAsync failed");
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced, not rethrown, so the caller receives the default result.
                Xamarin.Forms.Application.Current.Trace("GoBackAsync failed", e);
            }
            finally
            {
                IsNavigating = false;
                stopWatch.Stop();
                // CallerMemberName fills in the method name, so a slow call is traced under
                // GoBackAsync.
                TracePerformance(stopWatch.ElapsedMilliseconds, parameters?.DestinationPage, useModalNavigation, animated);
            }

            return result;
        }

        public async Task<INavigationResult> GoBackToRootAsync(NavigationParameters parameters = null)
        {
            INavigationResult result = new NavigationResult();

            if (!IsActive || IsNavigating)
            {
                return result;
            }

            var stopWatch = Stopwatch.StartNew();
            // Set before the try is entered; once the try starts, the finally below always clears
            // it.
            IsNavigating = true;

            try
            {
                var prismParameters = parameters.ToPrismNavigationParameters();

                result = (await GoBackToRootInternal(prismParameters)).ToInternalNavigationResult();

                if (!result.Success)
                {
                    Xamarin.Forms.Application.Current.Trace("Error", "GoBackToRootAsync failed");
                }

                // Returning inside the try still runs the finally, so the flag reset and timing
                // also happen on success.
                return result;
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("GoBackToRootAsync failed", e);
            }
            finally
            {
                IsNavigating = false;
                stopWatch.Stop();
                // No modal or animated values are passed, so TracePerformance receives null for
                // both.
                TracePerformance(stopWatch.ElapsedMilliseconds, parameters?.DestinationPage);
            }

            // Reached only when the guard passed and an exception was caught; returns the default
            // result.
            return result;
        }


        public async Task<INavigationResult> NavigateAsync(string name, NavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            INavigationResult result = new NavigationResult();

            if (!IsActive || IsNavigating)
            {
                return result;
            }

            var stopWatch = Stopwatch.StartNew();
            IsNavigating = true;

            try
            {
                var prismParameters = parameters.ToPrismNavigationParameters();

                result = (await NavigateInternal(name, prismParameters, useModalNavigation, animated)).ToInternalNavigationResult();

                if (!result.Success)
                {
                    // A failed result is traced with the destination taken from parameters but is
                    // still returned to the caller.
                    Xamarin.Forms.Application.Current.Trace("Error", $"NavigateAsync to {parameters?.DestinationPage} failed");
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace($"NavigateAsync to {parameters?.DestinationPage} failed", e);
            }
            finally
            {
                IsNavigating = false;
                stopWatch.Stop();
                TracePerformance(stopWatch.ElapsedMilliseconds, parameters?.DestinationPage, useModalNavigation, animated);
            }

            return result;
        }

        /// <summary>
        /// Picks the page the user sees: the top popup if any popup is open, otherwise the top
        /// modal page, otherwise the top of the main page's navigation stack.
        /// </summary>
        public Xamarin.Forms.Page GetTopPage()
        {
            // Returns null instead of throwing when either the application provider or popup
            // navigation is missing.
            if (_applicationProvider == null || _popupNavigation == null)
            {
                return null;
            }

            var page =
              _popupNavigation.PopupStack.Count > 0
                  ? _popupNavigation.PopupStack.LastOrDefault()
                  : _applicationProvider.MainPage.Navigation.ModalStack.Count > 0
                      ? _applicationProvider.MainPage.Navigation.ModalStack.LastOrDefault()
                      : _applicationProvider.MainPage.Navigation.NavigationStack.LastOrDefault();

            // An empty stack falls back to MainPage; GetDisplayedPage then resolves the page
            // actually shown from it.
            return (page ?? _applicationProvider.MainPage).GetDisplayedPage();
        }

        internal void Activate()
        {
            IsActive = true;
        }

        internal void Deactivate()
        {
            IsActive = false;
        }

        /// <summary>
        /// Only slow navigations are reported. For example, a GoBackAsync taking 1500 ms returns at
        /// once. One taking 2500 ms builds properties from source, destination, time, modal and
        /// animated, and traces them under the name GoBackAsync.
        /// </summary>
        private void TracePerformance(double navigationTimeInMs, string destination, bool? modal = null, bool? animated = null, [CallerMemberName] string navigation = "")
        {
            try
            {
                if (navigationTimeInMs < 2000)
                {
                    return;
                }

                // The current page's ToString text becomes the source; a null page gives an empty
                // string.
                var source = GetCurrentPage()?.ToString() ?? string.Empty;
                var navigationPerfProperties = Helpers.NavigationServicePerfHelper.BuildCommonNavigationPerfProperties(source, destination, navigationTimeInMs, modal, animated);

                Xamarin.Forms.Application.Current.TracePerformance(navigation, navigationPerfProperties);
            }
            catch (Exception e)
            {
                // Tracing errors are caught so a failing trace never breaks the navigation that
                // called it.
                Xamarin.Forms.Application.Current.Trace("Error while tracing performance", e);
            }
        }
    }
}
