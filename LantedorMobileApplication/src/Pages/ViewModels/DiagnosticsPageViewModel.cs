/*
 * Shows diagnostic entries from the application's tracer, filtered by a DiagnosticFilterContext
 * and a TimeFilter, and keeps the list updated while the page is shown. Arriving at the page
 * subscribes to the tracer and registers every severity and tracer id already recorded, and unless
 * navigating back it rebuilds the list from LastDiagnostics. Entries that arrive later are moved
 * to the main thread and added if they pass the filter. The filter command opens the filter page
 * and rebuilds the list from its result, and the share command sends export text to the system
 * share sheet. All of this needs Application.Current to be an IDiagnosticHost; otherwise no
 * entries are loaded or received.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Extensions;
using Xamarin.Forms;
using Lantedor.Mobile.Application.Pages.ViewModels;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Resources;
using Lantedor.Mobile.Interfaces;
using Lantedor.Workspace.Data;
using Xamarin.Essentials;
using static Lantedor.Mobile.Application.Pages.Pages;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    class DiagnosticsPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Starts at AnyTime and is updated in place by Copy; the same instance is passed to the
        /// filter and export pages.
        /// </summary>
        TimeFilter _timeFilter;
        IToastMessageService _toastMessageService;
        /// <summary>
        /// Prevents attaching the handler twice; it becomes true only once the application was
        /// found to be an IDiagnosticHost.
        /// </summary>
        bool _isSubscribed;
        bool _hasNoResults;
        #region Binding Properties
        /// <summary>
        /// Ordering depends on DisplayTopToBottom at the time each item is added, since
        /// AddDiagnostic either appends or inserts at the front.
        /// </summary>
        public ObservableCollection<DiagnosticData> DiagnosticItems { get; } = new ObservableCollection<DiagnosticData>();

        public ObservableCollection<BindableKeyValuePair> DiagnosticInformation { get; } = new ObservableCollection<BindableKeyValuePair>();

        public ActionCommand ShareCommand { get; }

        public ActionCommand<DiagnosticData> TapDiagnosticCommand { get; }

        public ActionCommand FilterCommand { get; }

        /// <summary>
        /// Get-only, so one instance lives as long as the view model; new filter values are copied
        /// into it rather than replacing it.
        /// </summary>
        public DiagnosticFilterContext CurrentFilterContext { get; }

        public bool HasNoResults
        {
            get => _hasNoResults;
            set => SetProperty(ref _hasNoResults, value);
        }
        #endregion

        #region Constructors
        public DiagnosticsPageViewModel(INavigationService navigationService, IToastMessageService toastMessageService) : base(navigationService)
        {
            _toastMessageService = toastMessageService;
            _timeFilter = new TimeFilter { SelectedTimeRange = TimeRange.AnyTime };
            CurrentFilterContext = new DiagnosticFilterContext();
            ShareCommand = new ActionCommand(OnShareCommandExecute, CommandCanExecute);
            TapDiagnosticCommand = new ActionCommand<DiagnosticData>(TapDiagnosticCommandExecute, TapDiagnosticCommandCanExecute);
            FilterCommand = new ActionCommand(FilterCommandExecute, CommandCanExecute);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Clears and refills from LastDiagnostics in their stored order. With A, B, C in the
        /// tracer, top-to-bottom appends each one and gives A, B, C, while bottom-to-top inserts
        /// each at index 0 and gives C, B, A.
        /// </summary>
        private void FilterDiagnostics(DiagnosticFilterContext filterContext)
        {
            if (Xamarin.Forms.Application.Current is IDiagnosticHost diagnosticHost)
            {

                DiagnosticItems.Clear();
                diagnosticHost.DiagnosticTracer.LastDiagnostics
                    .Where((data) => IsIncludedInFilter(data, filterContext, _timeFilter))
                    .ForEach(AddDiagnostic);

                HasNoResults = DiagnosticItems.Count == 0;
            }
        }

        private void AddDiagnostic(DiagnosticData diagnosticEventArg)
        {
            if (CurrentFilterContext.DisplayTopToBottom)
            {
                DiagnosticItems.Add(diagnosticEventArg);
            }
            else
            {
                DiagnosticItems.Insert(0, diagnosticEventArg);
            }
        }

        /// <summary>
        /// An empty filter message matches everything because IndexOf returns 0 for an empty
        /// string, and the message match ignores case. When ComputeStartDate or ComputeEndDate
        /// returns null, the lifted comparison is false and its negation true, so that bound is
        /// skipped. The negated strict comparisons make both bounds inclusive; with a 10:00 start,
        /// an entry at 09:59 is excluded and one at exactly 10:00 is kept.
        /// </summary>
        private bool IsIncludedInFilter(DiagnosticData data, DiagnosticFilterContext filterContext, TimeFilter timeFilter)
        {
            return data.Message.IndexOf(filterContext.Message, StringComparison.CurrentCultureIgnoreCase) >= 0 &&
                   filterContext.IsLogSeverityEnabled(data.LogSeverity) &&
                   filterContext.IsTracerIdEnabled(data.TracerID) &&
                   !(data.Timestamp.ToLocalTime() < timeFilter.ComputeStartDate()?.ToLocalTime()) &&
                   !(data.Timestamp.ToLocalTime() > timeFilter.ComputeEndDate()?.ToLocalTime());
        }

        /// <summary>
        /// Besides attaching the handler, this seeds the filter context with every severity and
        /// tracer id already recorded; the IfNotExists calls keep the existing settings for values
        /// already present.
        /// </summary>
        private void SubscribeDiagnostics()
        {
            if (_isSubscribed)
            {
                return;
            }

            if (Xamarin.Forms.Application.Current is IDiagnosticHost diagnosticHost)
            {
                diagnosticHost.DiagnosticTracer.DiagnosticReceived += OnTracerDiagnosticReceived;
                _isSubscribed = true;

                foreach (var diagnosticData in diagnosticHost.DiagnosticTracer.LastDiagnostics)
                {
                    CurrentFilterContext.SetLogSeverityEnabledIfNotExists(diagnosticData.LogSeverity);
                    CurrentFilterContext.SetTracerIdEnabledIfNotExists(diagnosticData.TracerID);
                }
            }
        }

        /// <summary>
        /// If the application is not an IDiagnosticHost, the flag stays set and no handler is
        /// detached.
        /// </summary>
        private void UnsubscribeDiagnostics()
        {
            if (!_isSubscribed)
            {
                return;
            }

            if (Xamarin.Forms.Application.Current is IDiagnosticHost diagnosticHost)
            {
                diagnosticHost.DiagnosticTracer.DiagnosticReceived -= OnTracerDiagnosticReceived;
                _isSubscribed = false;
            }
        }
        #endregion

        #region Command Implementation
        async void OnShareCommandExecute()
        {
            try
            {
                IsBusy = true;

                // The export receives the items currently shown, meaning already filtered and
                // ordered, along with the filter and time settings.
                var parameters = new DiagnosticExport.Parameters() { Diagnostics = DiagnosticItems, FilterContext = CurrentFilterContext, TimeFilter = _timeFilter };
                var navigationResult = await NavigationService.NavigateAsyncWithResult<string>(DiagnosticExport.Id, parameters);

                // A null or empty result means there is nothing to share, so no share request is
                // made.
                if(!string.IsNullOrEmpty(navigationResult.Result))
                {
                    var request = new ShareTextRequest
                    {
                        Text = navigationResult.Result,
                        Title = ResourcesProvider.GetString("STR_SHARE_DIAGNOSTICS"),
                        Subject = ResourcesProvider.GetString("STR_SHARED_DIAGNOSTICS")
                    };

                    await Share.RequestAsync(request);
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while sharing diagnostic", e, this, nameof(OnShareCommandExecute));

                // The toast about export size appears only when the inner exception's type name
                // contains that text; every other failure is traced only.
                if(e.InnerException != null && e.InnerException.GetType().Name.Contains("TransactionTooLargeException"))
                {
                            _toastMessageService.DisplayLongToast(ResourcesProvider.GetString("STR_EXPORT_SIZE_TOO_BIG"));
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
       #endregion

        #region Overriden Methods
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            SubscribeDiagnostics();

            // When returning to this page the existing list is kept as it is; FilterCommandExecute
            // rebuilds it itself after the filter page returns.
            if (!parameters.IsNavigatingBack)
            {
                FilterDiagnostics(CurrentFilterContext);
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);

            UnsubscribeDiagnostics();
        }

        #endregion

        #region EventHandlers
        private void OnTracerDiagnosticReceived(object sender, DiagnosticEventArgs diagnosticEventArgs)
        {
            // The handler adds to a bound ObservableCollection, so the work is posted to the main
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                var data = diagnosticEventArgs.DiagnosticData;
                if (IsIncludedInFilter(data, CurrentFilterContext, _timeFilter))
                {
                        AddDiagnostic(data);
                }

                // Registration happens even when the entry is filtered out, so new severities and
                // tracer ids still appear as options on the filter page.
                CurrentFilterContext.SetLogSeverityEnabledIfNotExists(data.LogSeverity);
                CurrentFilterContext.SetTracerIdEnabledIfNotExists(data.TracerID);
            });
        }

        private async void TapDiagnosticCommandExecute(DiagnosticData data)
        {
            IsBusy = true;

            try
            {
                var parameters = new Diagnostic.Parameters(data);
                await NavigationService.NavigateAsync(Diagnostic.Id, parameters);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occured while viewing a diagnostic", e, this, nameof(TapDiagnosticCommandExecute));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void FilterCommandExecute()
        {
            try
            {
                IsBusy = true;

                var diagnosticsSearchParameters = new DiagnosticsFilter.Parameters(CurrentFilterContext, _timeFilter);

                // A null result is the filter page's cancel and leaves the filter and the list
                // unchanged.
                var result = (await NavigationService.NavigateAsyncWithResult<DiagnosticsFilter.Result>(DiagnosticsFilter.Id, diagnosticsSearchParameters)).Result;

                if (result != null)
                {
                    // Both are copied in place because CurrentFilterContext is get-only and
                    // _timeFilter is the instance shared with other pages.
                    CurrentFilterContext.Copy(result.NewFilterContext);
                    _timeFilter.Copy(result.TimeFilter);
                    FilterDiagnostics(CurrentFilterContext);
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred while filtering diagnostics", e, this, nameof(FilterCommandExecute));
            }
            finally 
            {
                IsBusy = false;
            } 
        }

        private bool TapDiagnosticCommandCanExecute(DiagnosticData data)
        {
            return !IsBusy;
        }

        bool CommandCanExecute()
        {
            return !IsBusy;
        }
        #endregion

        #region PageViewModelBase Override Methods
        /// <summary>
        /// base.Destroy sits in finally so it runs even if unsubscribing throws.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    UnsubscribeDiagnostics();
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
        #endregion
    }
}
