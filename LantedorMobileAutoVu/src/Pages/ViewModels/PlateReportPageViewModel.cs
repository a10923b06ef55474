/*
 * Builds a plate hit or read report query from a plate filter and a time filter, runs it through
 * the security center client, and shows up to 100 results grouped by local calendar day in an
 * observable collection bound by the page. Initialization loads the saved filters from session
 * data, applies any navigation parameters and then runs the refresh command. The filter command
 * opens a filter page and saves and re-queries only the filters that came back changed. After a
 * hit query, rule entities are fetched in the background to fill in rule names and colors on items
 * already shown. Tapping an item opens the hit or read details page for it.
 */
using static Lantedor.Mobile.AutoVu.Pages.Pages;
// ReSharper disable ArgumentsStyleNamedExpression

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.AutoVu.Data;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Attributes;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Data;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Data;
using Lantedor.Workspace.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    /// <summary>
    /// PlateReportPageViewModel
    /// </summary>
    [PrivilegeUsage("{9bf029f4-5402-45be-b283-9fc5cd5da7cb}")]
    public sealed class PlateReportPageViewModel : PageViewModelBase
    {
        // Members
        private readonly IToastMessageService _toastService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly ISessionData _sessionData;
        /// <summary>
        /// The two filters live for the page's lifetime and are updated in place with Copy, so the
        /// same instances are what get compared, saved and sent to the filter page.
        /// </summary>
        private readonly PlateFilter _plateReportFilter = new PlateFilter();
        private readonly TimeFilter _timeFilter = new TimeFilter();
        /// <summary>
        /// Each group holds the items of one local day; the collection is cleared and refilled on
        /// every refresh.
        /// </summary>
        private readonly ObservableCollection<PlateResultItemGroup> _results = new ObservableCollection<PlateResultItemGroup>();
        /// <summary>
        /// Splits PageWidth into item widths, two items per row; for example a width of 400 gives
        /// items of 200.
        /// </summary>
        private const int ItemsPerRow = 2;
        private bool _isListMode = true;
        private double _pageWidth;
        private int _resultsCount;
        private bool _tooManyResults;
        private ActionCommand<PlateResultItem>? _tappedCommand;

        /// <summary>
        /// PlateFilterId
        /// </summary>
        public Guid PlateFilterId { get => Guid.Parse("b6aadd2c-b987-4587-996e-80519d74d950"); }

        /// <summary>
        /// TimeFilterId
        /// </summary>
        public Guid TimeFilterId { get => Guid.Parse("e21de03c-34ff-4e5d-b2de-88feef1a6749"); }

        /// <summary>
        /// IsListMode
        /// </summary>
        public bool IsListMode
        {
            get => _isListMode;
            set => SetProperty(ref _isListMode, value);
        }

        /// <summary>
        /// PageWidth
        /// </summary>
        public double PageWidth
        {
            get => _pageWidth;
            set => SetProperty(ref _pageWidth, value);
        }

        /// <summary>
        /// RefreshCommand
        /// </summary>
        public ActionCommand RefreshCommand { get; }

        /// <summary>
        /// SwitchModeCommand
        /// </summary>
        public ActionCommand SwitchModeCommand { get; }

        /// <summary>
        /// FilterCommand
        /// </summary>
        public ActionCommand FilterCommand { get; }

        /// <summary>
        /// Results
        /// </summary>
        public IList Results => _results;

        /// <summary>
        /// ResultsCount
        /// </summary>
        public int ResultsCount
        {
            get => _resultsCount;
            private set => SetProperty(ref _resultsCount, value);
        }

        /// <summary>
        /// Flag to indicate resulting availability
        /// </summary>
        public bool TooManyResults
        {
            get => _tooManyResults;
            set => SetProperty(ref _tooManyResults, value);
        }
        
        /// <summary>
        /// TappedCommand
        /// </summary>
        public ActionCommand<PlateResultItem>? TappedCommand
        {
            get => _tappedCommand;
            set => SetProperty(ref _tappedCommand, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PlateReportPageViewModel(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
                                        INavigationService navigationService,
                                        IToastMessageService toastService,
                                        ISessionData sessionData)
            : base(navigationService)
        {
            _sessionData = sessionData;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _toastService = toastService;

            // The refresh command's can-execute check returns false while IsBusy is true, and
            // RefreshAsync sets IsBusy for the length of a query.
            RefreshCommand = new ActionCommand(OnRefreshCommandExecute, () => !IsBusy, disableOnAction: false, enableOnEnd: true);
            SwitchModeCommand = new ActionCommand(OnSwitchModeCommandExecute, disableOnAction: false, enableOnEnd: true);
            FilterCommand = new ActionCommand(OnFilterCommandExecute, disableOnAction: false, enableOnEnd: true);
            // Can execute only for a non-null item, which OnCommandTappedCanExecute checks.
            TappedCommand = new ActionCommand<PlateResultItem>(OnCommandTappedExecute, OnCommandTappedCanExecute, disableOnAction: false, enableOnEnd: true);
        }

        /// <summary>
        /// RefreshAsync
        /// </summary>
        /// <returns></returns>
        private async Task RefreshAsync()
        {
            // With no logged-on client nothing is queried, the existing results stay as they are
            // and IsBusy is not touched.
            if (!_workspaceSecurityCenterClient.IsLoggedOn) return;

            IsBusy = true;

            try
            {
                // Old results are removed before the query starts, so the page is empty while
                // waiting rather than showing stale entries.
                _results.Clear();
                ResultsCount = 0;

                var isHits = false;
                // Any report type other than Hit is queried as a read report.
                isHits = _plateReportFilter.PlateReportType == PlateReportType.Hit;
                BaseReport report;

                if (isHits)
                {
                    // With no selected units, the system configuration id is sent as the only
                    // unit.
                    var hitsReport = new HitReport
                    {
                        RetrieveImagesOptions = "Thumbnail",
                        OrderResultByTimestampAscending = true
                    };
                    // specify units filter
                    if (_plateReportFilter.SelectedLprUnits != null)
                        hitsReport.Units.AddRange(_plateReportFilter.SelectedLprUnits);
                    else hitsReport.Units.Add(Guids.SystemConfiguration);//support all

                    // specify hitrules filter
                    if (_plateReportFilter.HitRules != null)
                    {
                        // A null rule list leaves the report's rule filter empty.
                        hitsReport.HitRules.AddRange(_plateReportFilter.HitRules);
                    }

                    // specify hit types filter
                    if (_plateReportFilter.HitTypes != null)
                    {
                        // Hit types are sent as their enum names through ToString.
                        hitsReport.HitTypes.AddRange(_plateReportFilter.HitTypes.Select(t => t.ToString()));
                    }

                    // specify plates filter
                    var plates = _plateReportFilter.QueriedPlate;
                    // The null-conditional comparison is false for both null and empty text, so in
                    // those cases no plate filter and no partial-match setting are sent.
                    if (plates?.Length > 0)
                    {
                        // For example "ABC123;XYZ,,789" splits into ABC123, XYZ, an empty token
                        // and 789; the empty token is dropped, leaving three plates. Tokens are
                        // not trimmed, so "A, B" keeps " B" with its leading space.
                        var tokens = plates.Split(new[] { ';', ',' });
                        foreach (var token in tokens)
                        {
                            if (!string.IsNullOrEmpty(token))
                            {
                                hitsReport.Plates.Add(token);
                            }
                        }
                        // Partial matching stays on unless the raw text contains an asterisk
                        // anywhere; "AB*" turns it off for all tokens.
                        hitsReport.PartialMatchPlates = !plates.Contains("*");
                    }

                    report = hitsReport;
                }
                else
                {
                    // Reads use the same unit and plate handling as hits but have no rule or hit
                    // type filters.
                    var readsReport = new ReadReport
                    {
                        RetrieveImagesOptions = "Thumbnail",
                        OrderResultByTimestampAscending = true
                    };

                    // specify units filter
                    if (_plateReportFilter.SelectedLprUnits != null)
                        readsReport.Units.AddRange(_plateReportFilter.SelectedLprUnits);
                    else readsReport.Units.Add(Guids.SystemConfiguration);//support all

                    // specify plates filter
                    var plates = _plateReportFilter.QueriedPlate;
                    if (plates?.Length > 0)
                    {
                        var tokens = plates.Split(new[] { ';', ',' });
                        foreach (var token in tokens)
                        {
                            if (!string.IsNullOrEmpty(token))
                            {
                                readsReport.Plates.Add(token);
                            }
                        }
                        readsReport.PartialMatchPlates = !plates.Contains("*");
                    }

                    report = readsReport;
                }

                report.EntityLookup = true;
                report.SortOrder = "Descending";
                // Results are later cut to 100 and TooManyResults is set when 100 items remain, so
                // a reply of 101 records sets it; a reply of exactly 100 sets it too.
                report.MaxResultsCount = 101;    // add one to indicate if it has more result
                report.EnableStreamedResponse = false;
                // Both bounds are computed from the time filter at the moment of each refresh.
                report.TimeStart = _timeFilter.ComputeStartDate();
                report.TimeEnd = _timeFilter.ComputeEndDate();

                // The cast truncates: a width of 375 gives 187. If PageWidth has not been set yet
                // it is 0 and every item gets width 0.
                var itemWidth = (int)(PageWidth / ItemsPerRow);
                var items = new List<PlateResultItem>();
                // Collects the distinct rule ids of hit items so their names and colors can be
                // looked up after the list is shown.
                var rules = new List<Guid>();

                if (isHits)
                {
                    var result = await _workspaceSecurityCenterClient.QueryAsync<LprHitReportResult>(report);

                    if (result != null)
                    {
                        // Sorted newest first and capped at 100 before any item is built.
                        foreach (var res in result.Hits.OrderByDescending(x => x.Timestamp).Take(100))
                        {
                            // A record that fails to convert is traced and skipped, so one bad
                            // record does not lose the rest.
                            try
                            {
                                // An id missing from the lookup leaves the name at its type's
                                // default value instead of throwing.
                                result.EntityLookup.TryGetValue(res.Read1PatrollerId, out var patrollerName);
                                result.EntityLookup.TryGetValue(res.Read1UnitId, out var unitName);

                                var item = new PlateResultItem(res, patrollerName, unitName) { ItemWidth = itemWidth };
                                items.Add(item);
                                // The Contains check keeps each rule id once, so the entity
                                // request has no duplicates.
                                if (!rules.Contains(item.RuleId)) rules.Add(item.RuleId);
                            }
                            catch (Exception e)
                            {
                                Application.Current.Trace("error while parsing hit report result", e, null);
                            }
                        }
                    }
                }
                else
                {
                    // The read branch collects no rule ids, so the hot list update never runs
                    // after a read query.
                    var result = await _workspaceSecurityCenterClient.QueryAsync<LprReadReportResult>(report);

                    if (result != null)
                    {
                        foreach (var res in result.Reads.OrderByDescending(x => x.Timestamp).Take(100))
                        {
                            try
                            {
                                result.EntityLookup.TryGetValue(res.PatrollerId, out var patrollerName);
                                result.EntityLookup.TryGetValue(res.UnitId, out var unitName);

                                var item = new PlateResultItem(res, patrollerName, unitName) { ItemWidth = itemWidth };
                                items.Add(item);
                            }
                            catch (Exception e)
                            {
                                Application.Current.Trace("error while parsing read report result", e, null);
                            }
                        }
                    }
                }

                // Groups by the date part of local time, so a UTC timestamp late in the evening
                // can land on the next local day. GroupBy keeps the order in which keys first
                // appear, so groups come newest day first and items inside each group stay newest
                // first.
                var groups = items.OrderByDescending(x => x.Timestamp).Take(100).GroupBy(i =>
                {
                    var localTime = i.Timestamp.ToLocalTime();
                    return new DateTime(localTime.Year, localTime.Month, localTime.Day);
                });

                foreach (var item in groups)
                {
                    // The group is keyed by its local date.
                    var group = new PlateResultItemGroup(item.Key, null);
                    foreach (var resultItem in item)
                    {
                        resultItem.ItemWidth = itemWidth;
                        group.Add(resultItem);
                    }

                    // Groups are added one at a time, so each addition raises its own collection
                    // change.
                    this._results.Add(group);
                }

                // Started without awaiting so the list shows at once; rule names and colors are
                // written onto the already displayed items when the entity request returns.
                if (rules.Any()) UpdateHotListAsync(rules).FireAndForget();

                // Counts only the items actually built, so records skipped because of an error are
                // not included.
                ResultsCount = items.Count;
                TooManyResults = ResultsCount >= 100;
            }
            catch (Exception ex)
            {
                // Any failure leaves an empty result set with a zero count instead of partly
                // filled groups.
                Application.Current.Trace("Error occured while querying", ex, this);
                _results.Clear();
                ResultsCount = 0;
                TooManyResults = false;
            }
            finally
            {
                // Runs on success and on failure, so the refresh command can execute again
                // afterward.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Requests the rule entities with their Color property, writes each entity's name onto
        /// items with the same rule id and, for hot list entities only, also sets the color parsed
        /// from its hex string. Errors are traced and swallowed because the caller does not await
        /// it.
        /// </summary>
        private async Task UpdateHotListAsync(List<Guid> rules)
        {
            try
            {
                var result = await _workspaceSecurityCenterClient.GetEntitiesAsync<Lantedor.Sdk.Rest.Client.Client.Model.Entity>(rules, new[] { "Color" });
                if (result != null)
                {
                    foreach (var entity in result)
                    {
                        // Flattens all day groups so matching items are found in every group of
                        // the current results.
                        var items = this._results.SelectMany(x => x).Where(x => x.RuleId == entity.Id).ToList();
                        // Update items with the hot list info
                        foreach (var item in items)
                        {
                            item.RuleName = entity.Name;
                            if (entity is Lantedor.Sdk.Rest.Client.Client.Model.HotlistEntity hotList)
                            {
                                item.RuleColor = Xamarin.Forms.Color.FromHex(hotList.Color);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Failed to update hot list", e, null);
            }
        }

        #region PageViewModelBase

        /// <summary>
        /// InitializeAsync
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override async Task InitializeAsync(NavigationParameters? parameters)
        {
            // The base initialization runs before the filters are loaded.
            await base.InitializeAsync(parameters);

            // Session data supplies the last saved filter or a fresh default when none is stored;
            // copying into the existing instances keeps the field references unchanged.
            _plateReportFilter.Copy(_sessionData.Load(PlateFilterId, new PlateFilter()));
            _timeFilter.Copy(_sessionData.Load(TimeFilterId, new TimeFilter()));
            // Opened from a unit's previous events, the report shows that unit's reads or hits.
            if (parameters is PlateReport.Parameters reportParameters)
            {
                // Units and report type passed by the caller override the loaded values but are
                // not saved to session data here.
                _plateReportFilter.SelectedLprUnits = reportParameters.Units;
                _plateReportFilter.PlateReportType = reportParameters.ReportType;
            }
            // Runs the first query once the filters are in place.
            RefreshCommand.Execute();
        }

        #endregion

        /// <summary>
        /// OnSwitchModeCommandExecute
        /// </summary>
        private void OnSwitchModeCommandExecute()
        {
            // Only flips the display mode; the results are not queried again.
            IsListMode = !IsListMode;
        }

        /// <summary>
        /// OnFilterCommandExecute
        /// </summary>
        private async void OnFilterCommandExecute()
        {
            // The filter page receives the current plate and time filters.
            var filterSelectionParameters = new PlateReportFilter.Parameters(_plateReportFilter, _timeFilter);
            var needsRefresh = false;

            try
            {
                var target = $"{Interfaces.Pages.Navigation.Id}/{PlateReportFilter.Id}";
                // Awaits until the filter page closes and returns its result.
                var navigationResult =
                    await NavigationService
                        .NavigateAsyncWithResult<PlateReportFilter.PlateReportFilterResults>(target,
                            filterSelectionParameters);

                var filterResult = navigationResult.Result;

                // Only a filter that differs by Equals is copied and saved, so closing the filter
                // page without changes triggers no new query.
                if (!_plateReportFilter.Equals(filterResult.PlateFilters))
                {
                    _plateReportFilter.Copy(filterResult.PlateFilters);
                    _sessionData.Save(PlateFilterId, _plateReportFilter);
                    needsRefresh = true;
                }

                if (!_timeFilter.Equals(filterResult.TimeFilter))
                {
                    _timeFilter.Copy(filterResult.TimeFilter);
                    _sessionData.Save(TimeFilterId, _timeFilter);
                    needsRefresh = true;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening filter", e, this);
                // If the exception happens after the plate filter was already saved, needsRefresh
                // is still true and the refresh below runs anyway.
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }

            // if filter parameters has changed, refresh the list with new filter parameters
            if (needsRefresh) RefreshCommand.Execute();
        }

        /// <summary>
        /// OnRefreshCommandExecute
        /// </summary>
        private async void OnRefreshCommandExecute()
        {
            // RefreshAsync catches its own query errors, so this async void handler only awaits
            // it.
            await RefreshAsync();
        }

        /// <summary>
        /// OnCommandTappedCanExecute
        /// </summary>
        /// <returns></returns>
        private bool OnCommandTappedCanExecute(PlateResultItem? item)
        {
            // Null items cannot execute, which keeps the tap handler from navigating without a
            // selection.
            return item != null;
        }

        /// <summary>
        /// OnCommandTappedExecute
        /// </summary>
        /// <param name="item"></param>
        private async void OnCommandTappedExecute(PlateResultItem? item)
        {
            try
            {
                if (item is not null)
                {
                    // IsHit chooses the details page, and each page receives a hit or read object
                    // built from the tapped item.
                    if (item.IsHit)
                    {
                        var plateHit = new Common.PlateHit(item);
                        var parameters = new HitDetails.Parameters
                        {
                            Hit = plateHit
                        };
                        await NavigationService.NavigateAsync(AutoVu.Pages.Pages.HitDetails.Id, parameters);
                    }
                    else
                    {
                        var plateRead = new Common.PlateRead(item);
                        var parameters = new ReadDetails.Parameters
                        {
                            Read = plateRead
                        };
                        await NavigationService.NavigateAsync(AutoVu.Pages.Pages.ReadDetails.Id, parameters);
                    }
                }
            }
            catch (Exception e)
            {
                // Navigation failures are traced and reported with a short toast instead of
                // escaping the async void handler.
                Application.Current.Trace("An error has occurred while opening plate details", e, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }
    }
}
