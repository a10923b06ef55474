/*
 * Drives a page that reports camera events (bookmarks and analytics) for the cameras and time
 * range the user picked, grouped by local day, with a thumbnail per item. Filter edits flow
 * through OnFiltersChanged into two reusable report queries. RefreshAsync runs the chosen query,
 * builds result items and groups, then starts RefreshView to fetch thumbnails. One
 * CancellationTokenSource is shared by refresh, mode switching and cleanup; each refresh cancels
 * the previous one. Navigation attaches handlers and loads saved filters. Navigating away or
 * destroying the page cancels pending work and detaches handlers, and those handlers are attached
 * again on every navigation to the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Data;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Controls.Views;
using Lantedor.Mobile.Video.Converters;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Extensions;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Data;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Workspace.Services;
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    /// <summary>
    /// The page is gated by the privileges named in this attribute; event types shown are further
    /// limited to those the current user may see.
    /// </summary>
    [PrivilegeUsage("{8507bc2c-eee9-45f1-a4c6-ad57ce96aa28}", "{7c2d3803-46b0-4e75-ae9c-9f1b0d4525ac}")]
    public sealed class CameraEventsReportPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Holds the user's camera, event type and message choices; its PropertyChanged events are
        /// mirrored into the report queries by OnFiltersChanged.
        /// </summary>
        private readonly CameraEventsFilter _cameraEventsFilter = new CameraEventsFilter();
        /// <summary>
        /// Day groups shown by the page; cleared and refilled on each refresh, and read back by the
        /// thumbnail code to find items.
        /// </summary>
        private readonly ObservableCollection<CameraEventResultItemGroup> _results = new ObservableCollection<CameraEventResultItemGroup>();
        private readonly TimeFilter _timeFilter = new TimeFilter();
        /// <summary>
        /// Results are laid out two per row, so an item's width is half the page width.
        /// </summary>
        private const int ItemsPerRow = 2;
        /// <summary>
        /// Set when the filter message is non-empty; RefreshAsync then runs the bookmark
        /// description query instead of the event query.
        /// </summary>
        private bool _bookmarkReportMode;
        private bool _isListMode = true;
        /// <summary>
        /// Shared by all refresh work; replaced on each refresh, and null after Cleanup until a
        /// refresh or mode change creates a new one.
        /// </summary>
        private CancellationTokenSource _cancellationToken;

        //query for bookmark legacy (events are generic)
        private readonly Lantedor.Sdk.Rest.Client.Client.Reports.CameraEventReport _cameraEventReport;

        //query bookmark by description (if the description entered by the user matches a bookmark, will only query bookmark and will not query any events)
        private readonly Lantedor.Sdk.Rest.Client.Client.Reports.BookmarkReport _bookmarkReport;
        /// <summary>
        /// Event type filters the current user is privileged to see; decides whether the bookmark
        /// query exists and which types the filter page offers.
        /// </summary>
        private readonly IList<CameraEventTypeFilter> _availableCameraEventTypeFiltersForUser;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IThumbnailManager _thumbnailManager;
        private readonly IToastMessageService _toastService;
        private readonly ITimeFormatService _timeFormatService;
        private readonly ISessionData _sessionData;
        private double _pageWidth;
        private int _resultsCount;
        private bool _tooManyResults;
        private EventInfoControlViewModel _eventInfoCtl;

        /// <summary>
        /// Key under which the camera events filter is saved to and loaded from session data.
        /// </summary>
        public Guid CameraEventsFilterId => Guid.Parse("daafbe2e-2aee-48c4-9029-d18898f8e354");
        /// <summary>
        /// Key under which the time filter is saved to and loaded from session data.
        /// </summary>
        public Guid TimeFilterId => Guid.Parse("ee27006a-1ef4-4660-acf1-89a27359e203");

        public bool IsListMode
        {
            get => _isListMode;
            set => SetProperty(ref _isListMode, value, OnIsListModeChanged);
        }

        public ActionCommand RefreshCommand { get; }
        public ActionCommand FilterCommand { get; }
        public ActionCommand SwitchModeCommand { get; }
        public ActionCommand<CameraEventResultItem> GoToVideoCommand { get; }
        public ActionCommand<CameraEventResultItem> EventInfoCommand { get; }
        public double PageWidth
        {
            get => _pageWidth;
            set => SetProperty(ref _pageWidth, value);
        }
        public IList Results => _results;

        public int ResultsCount
        {
            get => _resultsCount;
            private set => SetProperty(ref _resultsCount, value);
        }

        public bool TooManyResults
        {
            get => _tooManyResults;
            set => SetProperty(ref _tooManyResults, value);
        }

        public EventInfoControlViewModel EventInfoCtl
        {
            get => _eventInfoCtl;
            set => SetProperty(ref _eventInfoCtl, value);
        }
        /// <summary>
        /// True when the filter holds no camera list or an empty one; re-raised whenever the
        /// selected cameras change.
        /// </summary>
        public bool NoCameraSelected => _cameraEventsFilter.SelectedCameras == null || !_cameraEventsFilter.SelectedCameras.Any();

        public CameraEventsReportPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IThumbnailManager thumbnailManager,
            IToastMessageService toastService,
            ITimeFormatService timeFormatService,
            ISessionData sessionData)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _thumbnailManager = thumbnailManager;
            _toastService = toastService;
            _timeFormatService = timeFormatService;
            _sessionData = sessionData;

            //gets the list of filters (user privilegy) available for bookmarks and analytic events
            _availableCameraEventTypeFiltersForUser = PrivilegeHelper.GetAvailableEnumValuesForCurrentUser<CameraEventTypeFilter>();

            // Refresh and filter are disabled while a query or the filter page is in progress.
            RefreshCommand = new ActionCommand(
                OnRefreshCommandExecute,
                () => !IsBusy);

            FilterCommand = new ActionCommand(
                OnFilterCommandExecute,
                () => !IsBusy);

            SwitchModeCommand = new ActionCommand(
                OnSwitchModeCommandExecute);

            GoToVideoCommand = new ActionCommand<CameraEventResultItem>(
                OnGoToVideoCommandExecute);

            EventInfoCommand = new ActionCommand<CameraEventResultItem>(
                OnEventInfoCommandExecute);

            // Both queries allow 30000 ms; the event query always exists, while the bookmark query
            // exists only for users with the bookmark privilege, so later code reaches it through
            // null checks.
            _cameraEventReport = new CameraEventReport { Timeout = 30000 };
            _cameraEventReport.Areas.Add(Guids.SystemConfiguration);

            if (_availableCameraEventTypeFiltersForUser.Contains(CameraEventTypeFilter.Bookmarks))
            {
                _bookmarkReport = new BookmarkReport { Timeout = 30000 };
                _bookmarkReport.Areas.Add(Guids.SystemConfiguration);
            }

            _cancellationToken = new CancellationTokenSource();
        }

        /// <summary>
        /// Fills the event info panel for the tapped item and then makes it visible; any failure is
        /// only traced and the panel is not shown.
        /// </summary>
        private async void OnEventInfoCommandExecute(CameraEventResultItem item)
        {
            try
            {
                await EventInfoCtl.SetEventInfo(_workspaceSecurityCenterClient, item.Message, item.Origin, item.TimestampString, item.CameraName);
                EventInfoCtl.IsVisible = true;
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("Failed to see event info", e, this);
            }
        }

        /// <summary>
        /// Re-fetches thumbnails for items still lacking one when the layout mode flips, creating a
        /// token source if Cleanup has cleared it; errors are traced, not thrown.
        /// </summary>
        private void OnIsListModeChanged()
        {
            if (_cancellationToken == null)
            {
                _cancellationToken = new CancellationTokenSource();
            }
            RefreshView(_cancellationToken.Token).OnException(ex =>
            {
                Xamarin.Forms.Application.Current.Trace("Warning", "Error occured while refreshing thumbnails", ex.Message, this);
            }).FireAndForget();
        }

        /// <summary>
        /// Queries server to retrieve the events (bookmarks or analytics) based on the camera, event type and time range
        /// currently selected by the user.
        /// </summary>
        private async Task RefreshAsync(CancellationToken? token)
        {
            // IsBusy disables Refresh and Filter; the early return and the finally block both
            // clear it again.
            IsBusy = true;

            if (!_workspaceSecurityCenterClient.IsLoggedOn)
            {
                IsBusy = false;
                return;
            }

            try
            {
                //clear list and reset counters
                ResultsCount = 0;
                TooManyResults = false;
                _results.Clear();

                // Bookmark mode uses the description query only if the user may see bookmarks;
                // otherwise the event query runs even when a message was entered.
                BaseReport currentReport = _bookmarkReportMode && _bookmarkReport != null ? (BaseReport)_bookmarkReport : _cameraEventReport;

                currentReport.TimeStart = _timeFilter.ComputeStartDate();
                currentReport.TimeEnd = _timeFilter.ComputeEndDate();

                // Both queries receive the same camera list in OnFiltersChanged, so checking the
                // event query covers either mode.
                if (_cameraEventReport.Cameras.Count == 0)
                    return;

                currentReport.EntityLookup = true;
                // One more than the 100 items shown is requested, so a full 101 tells the page the
                // result was cut off.
                currentReport.MaxResultsCount = 101;
                currentReport.SortOrder = "Descending";

                // With no event types chosen, the event query falls back to all bookmark and
                // analytics types; these stay in its Events list until the type filter changes.
                if (_cameraEventReport.Events == null || !_cameraEventReport.Events.Any())
                {
                    var cameraEventTypeConverter = new CameraEventTypeToEventTypeListConverter();
                    var events = new List<string>();
                    events.AddRange(cameraEventTypeConverter.Convert(CameraEventTypeFilter.Bookmarks));
                    events.AddRange(cameraEventTypeConverter.Convert(CameraEventTypeFilter.Analytics));
                    _cameraEventReport.Events.AddRange(events);
                }

                // The token is checked after each slow step so a superseded refresh stops before
                // it touches the shared results.
                if (token?.IsCancellationRequested == true)
                    return;

                //query results
                var result = await _workspaceSecurityCenterClient.QueryAsync<BookmarkReportResult>(currentReport, token);


                if (result != null)
                {
                    if (token?.IsCancellationRequested == true)
                        return;

                    //generate items
                    var items = new List<CameraEventResultItem>(result.Events.Count);

                    // Duplicate rows sharing camera, timestamp and event type are dropped, keeping
                    // the first; e.g. two identical bookmark rows yield one item.
                    foreach (var res in result.Events)
                    {
                        if (items.Any(x => x.CameraId == res.CameraGuid && x.Timestamp == res.EventTime &&
                                           x.EventType == res.EventType))
                            continue;

                        // A camera missing from the lookup leaves cameraName as null.
                        result.EntityLookup.TryGetValue(res.CameraGuid, out var cameraName);
                        var message = res.Notes;
                        var source = res.OriginGuid.ToString();
                        // Bookmark rows keep their notes as the message; other rows show a
                        // friendly event name. For bookmarks, notes with a colon give the text
                        // before the first colon as source, so "abc:def" yields "abc"; without a
                        // colon, source stays the origin GUID string.
                        if (res.EventType != "CameraLiveBookmarkAdded" &&
                            res.EventType != "CameraPlaybackBookmarkAdded")
                        {
                            message = EventToFriendlyNameConverter.Convert(res.EventType);
                        }
                        else
                        {
                            var parts = res.Notes.Split(':');
                            if (parts.Length >= 2)
                                source = parts[0];
                        }
                        var item = new CameraEventResultItem(res.CameraGuid, cameraName, res.EventTime, res.TimeZone, message,
                            res.EventType, source, EventInfoCommand, _timeFormatService);
                        items.Add(item);
                    }
                    // Counts items after duplicates are removed; e.g. 101 distinct rows give
                    // ResultsCount 101 and TooManyResults true.
                    ResultsCount = items.Count;
                    TooManyResults = items.Count > 100;
                    if (token?.IsCancellationRequested == true)
                        return;

                    // Integer width per item; a PageWidth of 375 gives 187.
                    var itemWidth = (int)(PageWidth / ItemsPerRow);

                    //group result by day
                    foreach (var item in items.Take(100).OrderByDescending(i => i.Timestamp).GroupBy(i =>
                    {
                        var local = i.Timestamp.ToLocalTime();
                        return new DateTime(local.Year, local.Month, local.Day);
                    }))
                    {
                        var group = new CameraEventResultItemGroup(item.Key);

                        foreach (var resultItem in item)
                        {
                            resultItem.ItemWidth = itemWidth;
                            group.Add(resultItem);
                        }

                        _results.Add(group);
                    }

                    // Busy is cleared before thumbnails load so the list is usable while images
                    // arrive.
                    IsBusy = false;

                    if (token?.IsCancellationRequested == true)
                        return;

                    //fetch the thumbnails
                    RefreshView(token).OnException(ex =>
                    {
                        Xamarin.Forms.Application.Current.Trace("Warning", "Error occured while refreshing thumbnails", ex.Message, this);
                    }).FireAndForget();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from a cancelled refresh are dropped silently; others are traced.
                if (token?.IsCancellationRequested == true)
                    return;

                Xamarin.Forms.Application.Current.Trace("Error occured while refreshing", ex, this);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Requests a thumbnail for each shown item that has none, updating its width first, then
        /// applies each returned image to the first item with the same camera and timestamp.
        /// Responses with no image are skipped.
        /// </summary>
        private async Task RefreshView(CancellationToken? token)
        {
            var itemWidth = (int)(PageWidth / ItemsPerRow);

            var requests = new List<ThumbnailRequest>();
            // A flat copy of all grouped items, so matching does not walk the groups for every
            // response.
            var results = new List<CameraEventResultItem>(_results.SelectMany(x => x));

            foreach (var item in results)
            {
                if (item.Thumbnail != null)
                    continue;

                item.ItemWidth = itemWidth;
                requests.Add(new ThumbnailRequest(item.CameraId, item.Timestamp));
            }

            // Returns before the network call if the refresh was superseded.
            if (token?.IsCancellationRequested == true)
                return;

            if (requests.Any())
            {
                var response = await _thumbnailManager.FetchThumbnailsAsync(requests, token);

                if (response != null && response.Any())
                {
                    foreach (var thumbnailResponse in response)
                    {
                        var match = results.FirstOrDefault(x =>
                            x.CameraId == thumbnailResponse.Request.CameraId &&
                            x.Timestamp == thumbnailResponse.Request.Timestamp);

                        if (match != null && thumbnailResponse.Thumbnail != null)
                        {
                            match.Thumbnail = thumbnailResponse.Thumbnail.ToImageSource();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles thumbnails pushed by the thumbnail manager outside a request, using the same
        /// camera and timestamp match as RefreshView.
        /// </summary>
        private void OnThumbnailsReceived(object sender, List<ThumbnailResponse> e)
        {
            if (e != null && e.Any())
            {
                var results = new List<CameraEventResultItem>(_results.SelectMany(x => x));

                foreach (var thumbnailResponse in e)
                {
                    var match = results.FirstOrDefault(x =>
                        x.CameraId == thumbnailResponse.Request.CameraId &&
                        x.Timestamp == thumbnailResponse.Request.Timestamp);

                    if (match != null)
                    {
                        match.Thumbnail = thumbnailResponse.Thumbnail.ToImageSource();
                    }
                }
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Handlers are attached on every arrival, including going back, since Cleanup detaches
            // them each time the page is left.
            _cameraEventsFilter.PropertyChanged += OnFiltersChanged;
            _thumbnailManager.ThumbnailsReceived += OnThumbnailsReceived;

            // Going back keeps the current filters and results; only a fresh visit reloads saved
            // filters and queries.
            if (!parameters.IsNavigatingBack)
            {
                //load filters used on the last page visited
                var defaultCameraEventsFilter =
                    new Data.CameraEventsFilter().FilterOnlyAvailableCameraEventTypeForUser(_availableCameraEventTypeFiltersForUser);
                // Handlers are attached above, so any change notices raised while the saved
                // filters are copied in reach OnFiltersChanged and update the queries.
                _cameraEventsFilter.Copy(_sessionData.Load(CameraEventsFilterId, defaultCameraEventsFilter));
                _timeFilter.Copy(_sessionData.Load(TimeFilterId, new TimeFilter()));

                //open input selection dialog if there is no input selected
                if (_cameraEventsFilter.SelectedCameras == null || !_cameraEventsFilter.SelectedCameras.Any())
                {
                    OnFilterCommandExecute();
                }
                else
                {
                    RefreshCommand.Execute();
                }
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            // Leaving the page cancels pending work and detaches handlers; the shared token source
            // is recreated by the next refresh or mode switch.
            Cleanup();
        }

        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);

            if (destroying)
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Safe to call repeatedly: the null checks and nulling the source make a second call only
        /// detach handlers again.
        /// </summary>
        private void Cleanup()
        {
            _cancellationToken?.Cancel();
            _cancellationToken?.Dispose();
            _cancellationToken = null;
            _cameraEventsFilter.PropertyChanged -= OnFiltersChanged;
            if (_thumbnailManager != null)
                _thumbnailManager.ThumbnailsReceived -= OnThumbnailsReceived;
        }

        private async void OnRefreshCommandExecute()
        {
            try
            {
                // Cancels and disposes the previous refresh's source so its checks stop it, then
                // gives this refresh a fresh token.
                _cancellationToken?.Cancel(); //cancel current task
                _cancellationToken?.Dispose();
                _cancellationToken = new CancellationTokenSource();
                await RefreshAsync(_cancellationToken.Token);
            }
            catch (Exception e)
            {
                // Exceptions escaping the refresh are written to the console because this async
                // void handler has no caller to receive them.
                Console.WriteLine(e);
            }
        }

        private void OnSwitchModeCommandExecute()
        {
            IsListMode = !IsListMode;
        }

        /// <summary>
        /// Mirrors filter changes into the two report queries; nothing is queried here, a refresh
        /// must follow.
        /// </summary>
        private void OnFiltersChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_cameraEventsFilter.SelectedCameras):
                    // The camera lists of both queries are replaced with the new selection, and
                    // their area lists are cleared.
                    _bookmarkReport?.Cameras.Clear();
                    _bookmarkReport?.Areas.Clear();

                    _cameraEventReport.Cameras.Clear();
                    _cameraEventReport.Areas.Clear();

                    _cameraEventReport.Cameras.AddRange(_cameraEventsFilter.SelectedCameras);
                    _bookmarkReport?.Cameras.AddRange(_cameraEventsFilter.SelectedCameras);

                    RaisePropertyChanged(nameof(NoCameraSelected));
                    break;

                case nameof(_cameraEventsFilter.Message):
                    // An empty message turns bookmark mode off and clears the description filter;
                    // any other message turns it on and becomes the bookmark description filter.
                    if (string.IsNullOrEmpty(_cameraEventsFilter.Message))
                    {
                        _bookmarkReportMode = false;
                        if (_bookmarkReport != null)
                            _bookmarkReport.DescriptionFilter = string.Empty;
                    }
                    else
                    {
                        _bookmarkReportMode = true;
                        if (_bookmarkReport != null)
                            _bookmarkReport.DescriptionFilter = _cameraEventsFilter.Message;
                    }

                    break;

                case nameof(_cameraEventsFilter.CameraEventTypeFilters):
                    // Rebuilds the event type list by expanding each chosen filter into its event
                    // type names; a null or empty choice leaves it empty, so RefreshAsync then
                    // adds all bookmark and analytics types.
                    _cameraEventReport.Events.Clear();

                    if (_cameraEventsFilter.CameraEventTypeFilters != null)
                    {
                        var cameraEventTypeConverter = new CameraEventTypeToEventTypeListConverter();
                        _cameraEventReport.Events.AddRange(_cameraEventsFilter.CameraEventTypeFilters
                            .Select(filters => cameraEventTypeConverter.Convert(filters)).SelectMany(i => i));
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the filter page with the current filters and waits for its result. Changed filters
        /// are copied in and saved to session data, and a refresh runs only if something changed.
        /// </summary>
        private async void OnFilterCommandExecute()
        {
            //filter to only include camera event types relevant to the user privileges
            var cameraEventsFilter = _cameraEventsFilter.FilterOnlyAvailableCameraEventTypeForUser(_availableCameraEventTypeFiltersForUser);

            //filter message selection is only possible if user has privilege to view bookmarks
            var canEnterFilterMessage = _availableCameraEventTypeFiltersForUser.Contains(CameraEventTypeFilter.Bookmarks);

            var filterSelectionParameters = new Pages.CameraEventsReportFilter.Parameters(cameraEventsFilter, _availableCameraEventTypeFiltersForUser, _timeFilter, canEnterFilterMessage);
            var needsRefresh = false;

            try
            {
                IsBusy = true;

                // The filter page is opened under this page's navigation id and returns its result
                // when it closes.
                var filterResult =
                    (await NavigationService.NavigateAsyncWithResult<Pages.CameraEventsReportFilter.CameraEventsReportFiltersResult>(
                        $"{Navigation.Id}/" + Pages.CameraEventsReportFilter.Id,
                        filterSelectionParameters)).Result;

                // A null result, e.g. the filter page closed without a choice, leaves filters
                // unchanged and causes no refresh.
                if (filterResult != null)
                {
                    if (!_cameraEventsFilter.Equals(filterResult.CameraEventsFilter))
                    {
                        _cameraEventsFilter.Copy(filterResult.CameraEventsFilter);
                        _sessionData.Save(CameraEventsFilterId, _cameraEventsFilter);
                        needsRefresh = true;
                    }

                    if (!_timeFilter.Equals(filterResult.TimeFilter))
                    {
                        _timeFilter.Copy(filterResult.TimeFilter);
                        _sessionData.Save(TimeFilterId, _timeFilter);
                        needsRefresh = true;
                    }
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while opening filter", e, this);
                // A failure to open the filter page is traced and shown to the user as a short
                // toast.
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
            finally
            {
                IsBusy = false;
            }

            // Runs after the finally block, so IsBusy is already false when the refresh starts.
            if (needsRefresh) RefreshCommand.Execute();
        }

        /// <summary>
        /// Loads the item's camera and checks it for the privilege named here; without it a toast
        /// is shown and nothing opens.
        /// </summary>
        private async void OnGoToVideoCommandExecute(CameraEventResultItem item)
        {
            try
            {
                var camera = await _workspaceSecurityCenterClient.GetEntityAsync<CameraEntity>(item.CameraId);
                var hasAccess = await camera.HasPrivilegesAsync(new List<Guid> { new Guid("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}") });
                if (!hasAccess)
                {
                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGE_TO_VIEW_CAMERA"));
                    return;
                }

                // The player opens modally in playback, not live, playing from the event's
                // timestamp.
                var videoPlaybackState = new VideoPlaybackState
                {
                    IsLive = false,
                    IsPlaying = true,
                    Time = item.Timestamp
                };

                var videoPlayerPageParameters = new Pages.VideoPlayer.Parameters
                {
                    CameraId = item.CameraId,
                    VideoPlaybackState = videoPlaybackState
                };

                await NavigationService.NavigateAsync(Pages.VideoPlayer.Id, videoPlayerPageParameters, useModalNavigation: true);
            }
            catch (Exception e)
            {
                // Entity lookup, privilege and navigation failures are traced and shown as a short
                // toast.
                Xamarin.Forms.Application.Current.Trace("An error has occurred while opening video player", e, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }
    }
}
