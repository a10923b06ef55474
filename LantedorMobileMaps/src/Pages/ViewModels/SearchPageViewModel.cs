/*
 * Drives the map search page. A text change goes through a debouncer, while a search-mode change
 * calls UpdateSearchResults directly. UpdateSearchResults moves onto the main thread, cancels the
 * previous run, clears results and errors, and builds a MapSearcherContext from the text, mode,
 * map id, device position and view area. SearchWithContextAsync then asks each workspace
 * IMapSearcher in turn and appends its results, sorted by distance, to the bound collection. In
 * camera mode, ShowEntitiesLocation then rewrites result details with parent area names, which are
 * cached per entity until the next navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Client;
using Lantedor.Workspace;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Mobile.Core.Navigation;

namespace Lantedor.Mobile.Maps.Pages.ViewModels
{
    public class SearchPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Messages from searchers that report failure; cleared at the start of every search.
        /// </summary>
        public ObservableCollection<string> Errors { get; } = new ObservableCollection<string>();
        private readonly IWorkspace _workspace;
        private readonly IMapService _mapService;
        private readonly IDeviceLocation _deviceLocation;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private ObservableCollection<SearchResult> _searchResults = new ObservableCollection<SearchResult>();
        /// <summary>
        /// Source for the search in progress; each new search cancels the previous one and replaces
        /// it.
        /// </summary>
        private CancellationTokenSource _cancellationToken;
        private readonly IEntityCacheTask _entityCache;
        private string _searchString = string.Empty;
        private readonly Debouncer _debounceSearch;
        private readonly ReadOnlyCollection<IMapSearcher> _mapSearchers;
        private bool _geoLocationEnabled;
        /// <summary>
        /// Parent area chains per entity id, filled by ShowEntitiesLocation; a null list is stored
        /// when the fetch returns none, so that entity is not queried again until the cache is
        /// cleared on navigation.
        /// </summary>
        private readonly Dictionary<Guid, List<IEntityNode>> _parentsCache = new Dictionary<Guid, List<IEntityNode>>();
        private bool _noResults;

        /// <summary>
        /// Indicates if the search by Geolocation is enabled
        /// </summary>
        public bool GeoLocationEnabled
        {
            get => _geoLocationEnabled;
            set => SetProperty(ref _geoLocationEnabled, value);
        }

        /// <summary>
        /// Indicates if no results were displayed (to avoid to flicker the no results when loading)
        /// </summary>
        public bool NoResults
        {
            get => _noResults;
            set => SetProperty(ref _noResults, value);
        }

        /// <summary>
        /// One description per SearchMode value, in the order Enum.GetValues returns them; the list
        /// is rebuilt on each read.
        /// </summary>
        public List<string> SearchModeNames
        {
            get
            {
                var names = new List<string>();
                var searchModes = Enum.GetValues(typeof(SearchMode)).Cast<SearchMode>().ToList();
                searchModes.ForEach(v => names.Add(v.ToDescription()));
                return names;
            }
        }

        public SearchPageViewModel(INavigationService navigationService, IWorkspace workspace, IMapService mapService, IDeviceLocation deviceLocation, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient) : base(navigationService)
        {
            _workspace = workspace;
            _mapService = mapService;
            _deviceLocation = deviceLocation;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;

            // Typed text is routed through this debouncer, which calls UpdateSearchResults;
            // UpdateSearchResults cancels it again so a pending trigger does not repeat a search
            // that is already running.
            _debounceSearch = new Debouncer(true, UpdateSearchResults, 1000, 4000);
            // The searchers are fetched once here, and every search calls them in this order.
            _mapSearchers = _workspace.Components.Get<IMapSearcher>();
            // Entity monitor used only to load camera entities for the parent lookup; disposed in
            // Destroy.
            _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor();

            CancelCommand = new ActionCommand(OnCancelCommandExecute);
            SelectResultCommand = new ActionCommand<SearchResult>(OnSelectResultCommand);

            // When a previous search left a pin on the map, the page reopens with that pin's title
            // as its search text.
            var lastPin = _mapService.GetLastSearchPin();
            if (lastPin != null)
            {
                // Writes the backing field rather than the property, so the setter's
                // UpdateSearchResults callback does not fire from the constructor; the first
                // search runs in InitializeAsync.
                _selectedSearchMode = 1;
                _searchString = lastPin.Title;
            }

            // The page shows as busy until the first search, started by InitializeAsync, clears
            // the flag.
            IsBusy = true;
        }

        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);

            // Disposing the debouncer stops a late trigger from running a search after the page is
            // gone.
            _debounceSearch.Dispose();
            _entityCache.Dispose();
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            var isGeoLocalisedMap = false;
            var googleApiKeySet = false;
            // Only MapSearch parameters carry the geolocalised flag; any other parameter type
            // leaves geolocation search off.
            if (parameters is Pages.MapSearch.Parameters parameters1)
            {
                isGeoLocalisedMap = parameters1.IsGeolocalised;
            }

            // On Android, geolocation search also needs the client to report its Google API key
            // state as "Set"; if the client is not a MobileClient or the call throws, the feature
            // stays off.
            if (Device.RuntimePlatform == Device.Android)
            {
                var mobileClient = _workspaceSecurityCenterClient as MobileClient;
                if (mobileClient != null)
                {
                    try
                    {
                        var state = await mobileClient.GetGoogleApiKeyStateAsync();
                        if (state == "Set")
                        {
                            googleApiKeySet = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Application.Current.TraceLocal("Geo location search disabled, unable to get the state of the google key", ex);
                    }
                }

                // Both flags must be true: for example, a geolocalised map whose key state cannot
                // be read gives false.
                GeoLocationEnabled = isGeoLocalisedMap & googleApiKeySet;
            }
            else
            {
                GeoLocationEnabled = isGeoLocalisedMap;
            }


            // First search, run with the text and mode restored in the constructor.
            UpdateSearchResults();
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            // Parent chains are dropped both on entering and on leaving the page, so area names
            // are refetched on each visit.
            _parentsCache.Clear();
            await base.OnNavigatedTo(parameters);
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            _parentsCache.Clear();
            await base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Declared async void because the debouncer, the mode setter and InitializeAsync call it
        /// without awaiting, so all its failures are caught and traced below.
        /// </summary>
        private async void UpdateSearchResults()
        {
            // Drops any pending debounced trigger so this run is not followed by a duplicate.
            _debounceSearch.Cancel();
            // Bound collections are changed below, so a call from another thread is reposted to
            // the main thread and this call returns at once.
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(UpdateSearchResults);
                return;
            }

            try
            {
                IsBusy = true;

                // Signals the older run; its SearchWithContextAsync then adds no further results
                // and skips the parent lookup.
                _cancellationToken?.Cancel();
                SearchResults.Clear();
                Errors.Clear();

                // The name mode searches the map objects, the location mode the geocoder.
                var searchType = SelectedSearchMode == (int)SearchMode.Location ? MapSearchType.Locations : MapSearchType.MapObjects;
                // Camera mode overrides the line above: Location gives Locations, Cameras gives
                // Camera, and any other mode gives MapObjects.
                if (SelectedSearchMode == (int)SearchMode.Cameras)
                    searchType = MapSearchType.Camera;

                var mapId = Guid.Empty;
                IBounds viewArea = null;
                var currentLocation = await _deviceLocation?.GetGeoCoordinateAsync();
                // Without a map service the search runs with an empty map id and no view area.
                if (_mapService != null)
                {
                    mapId = await _mapService.GetMapIdAsync();
                    viewArea = _mapService.GetViewArea();
                }

                _cancellationToken = new CancellationTokenSource();
                // The context carries the current GeoLocationEnabled, so searchers see the value
                // set in InitializeAsync.
                var context = new MapSearcherContext(_searchString, searchType,
                    mapId, currentLocation,
                    viewArea,
                    50, GeoLocationEnabled);

                await SearchWithContextAsync(context, _cancellationToken.Token);
            }
            catch (Exception ex)
            {
                // Failures here are traced only; they are not added to Errors.
                Application.Current.Trace("Error occurred while searching map", ex, this);
            }
            finally
            {
                // Runs even after an exception, so a failed search does not leave the page busy.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Searchers run one after another, each awaited before the next. Results therefore arrive
        /// in searcher order, and each searcher's block is ordered by SortByDistance.
        /// </summary>
        private async Task SearchWithContextAsync(MapSearcherContext context, CancellationToken cancelToken)
        {
            NoResults = false;
            // search internally
            foreach (var searcher in _mapSearchers)
            {
                try
                {
                    var result = await searcher.SearchAsync(context, _cancellationToken.Token);
                    // A null result or a null result list adds nothing, but an error message is
                    // still read from a non-null result.
                    if (result != null)
                    {
                        if (result.Results != null)
                        {
                            var sorted = new List<SearchResult>(result.Results.Count);
                            foreach (var res in result.Results)
                            {
                                // Once cancelled, this searcher's gathered results are dropped and
                                // it adds nothing; the outer loop still calls the remaining searchers.
                                if (cancelToken.IsCancellationRequested)
                                {
                                    sorted.Clear();
                                    break;
                                }

                                Distance? distance = null;
                                var loc = res.Location;
                                // Distance is computed only when both the result and the device
                                // have a known position; otherwise it stays null and the result
                                // sorts to the front.
                                if (loc != null && !loc.IsNull && !loc.IsUnknown &&
                                    context.CurrentLocation != null && !context.CurrentLocation.IsNull)
                                {
                                    distance = GeoTools.GetDistance(context.CurrentLocation, res.Location);
                                }

                                sorted.Add(new SearchResult(res, distance));
                            }

                            // Sorting is per searcher. For example, distances 3 km, none and 1 km
                            // become none, 1 km, 3 km, and a later searcher's results are appended
                            // after them whatever their distance.
                            sorted.Sort(SortByDistance);

                            foreach (var searchResult in sorted)
                                _searchResults.Add(searchResult);
                        }

                        // Only a failed result with a non-empty message is reported; a failure
                        // without a message is silent.
                        if (!result.Success && !string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            Errors.Add(result.ErrorMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A searcher that throws is traced and skipped, so the remaining searchers
                    // still run.
                    Application.Current.Trace($"Error occurred with MapSearcher {searcher.UniqueId}", ex, this);
                }
            }

            // Busy is cleared before the parent lookup, so the list can be used while area names
            // load.
            IsBusy = false;
            // A cancelled run leaves the parent lookup to the newer run.
            if (!cancelToken.IsCancellationRequested)
            {
                await ShowEntitiesLocation();
            }
        }

        /// <summary>
        /// In camera mode, replaces each camera result's details with its parent area path. Parents
        /// already cached are applied at once; the rest are queued into one transaction whose
        /// callbacks cache and apply them.
        /// </summary>
        private async Task ShowEntitiesLocation()
        {
            // for entities we want to display the parent of the entities to differentiate between similar entities in the list (ex: same camera name in different side)
            if (SelectedSearchMode == (int)SearchMode.Cameras && _searchResults != null && _searchResults.Any())
            {
                // Only map-object results that have a Link contribute an id.
                var entityIds = new List<Guid>();
                foreach (var result in _searchResults)
                {
                    var entityResult = result.InnerResult as MapObjectMapSearcherResult;
                    if (entityResult != null)
                    {
                        if (entityResult.Link != null)
                        {
                            entityIds.Add(entityResult.Link.Value);
                        }
                    }
                }

                var entities = await _entityCache.GetEntitiesAsync<Entity>(entityIds);
                if (entities.Any())
                {
                    using (var transaction = _workspaceSecurityCenterClient.CreateTransaction())
                    {
                        int toFetch = 0;
                        foreach (var entity in entities)
                        {
                            // Cached chains, including null ones, are applied directly;
                            // UpdateParents ignores null or empty lists.
                            if (_parentsCache.TryGetValue(entity.Id, out var entityParents))
                            {
                                // Only the first result linked to this entity is updated.
                                SearchResult match = _searchResults.Where(i => i.InnerResult is MapObjectMapSearcherResult)
                                                                   .FirstOrDefault(i => ((MapObjectMapSearcherResult)i.InnerResult).Link == entity.Id);
                                match?.UpdateParents(entityParents);
                            }
                            else
                            {
                                toFetch++;
                                // Callbacks run when the transaction executes below; the id check
                                // inside guards against two callbacks for the same entity.
                                await transaction.QueueAsync(entity.GetRecursiveParentAreaAsync(), parents =>
                                {
                                    if (!_parentsCache.ContainsKey(entity.Id)) //We could have created it in the same transaction with another delegates
                                    {
                                        _parentsCache.Add(entity.Id, parents?.ToList()); // We always add an entry here to ensure that we will never be asking for the same couple mapID/itemId
                                        if (parents != null && _searchResults.Any())
                                        {
                                            try
                                            {
                                                SearchResult match = _searchResults.Where(i => i.InnerResult is MapObjectMapSearcherResult)
                                                                   .FirstOrDefault(i => ((MapObjectMapSearcherResult)i.InnerResult).Link == entity.Id);
                                                match?.UpdateParents(parents.ToList());
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine(e);
                                                // not important if we miss this part in search result
                                            }
                                        }
                                    }

                                    return Task.CompletedTask;
                                });
                            }
                        }

                        // Executed only when something was queued; if every entity was cached, the
                        // transaction is disposed unused.
                        if (toFetch > 0)
                        {
                            await transaction.ExecuteAsync();
                        }
                    }
                }
            }
        }

        public ObservableCollection<SearchResult> SearchResults
        {
            get => _searchResults;
            set => SetProperty(ref _searchResults, value);
        }

        /// <summary>
        /// Order is: null results first, then results without a distance, then ascending distance;
        /// two results without a distance compare equal.
        /// </summary>
        private int SortByDistance(SearchResult x, SearchResult y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            if (x.Distance == null) return y.Distance == null ? 0 : -1;
            if (y.Distance == null) return 1;
            return ((Distance) x.Distance).CompareTo(y.Distance.Value);
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                // Triggers the debouncer on every set, even when the value is unchanged.
                _debounceSearch.Trigger();
            }
        }

        private int _selectedSearchMode;

        public int SelectedSearchMode
        {
            get => _selectedSearchMode;
            // Hands UpdateSearchResults to SetProperty, so a mode change searches directly instead
            // of going through the debouncer as text changes do.
            set => SetProperty(ref _selectedSearchMode, value, UpdateSearchResults);
        }

        public ActionCommand CancelCommand { get; }

        public ActionCommand<SearchResult> SelectResultCommand { get; }

        private void OnCancelCommandExecute()
        {
            try
            {
                NavigationService.GoBackAsync().FireAndForget();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        /// <summary>
        /// Clears the map selection and the search pin before running the result's own tap command,
        /// then navigates back without awaiting.
        /// </summary>
        private void OnSelectResultCommand(SearchResult result)
        {
            Application.Current.Trace("Map", "Debug", "Selecting search result " + result.Text, "Details: " + result.Details , this);
            // Clearing the selected entities (if any): we can't have multiple cameras selected in search mode
            if ((_mapService.SelectedLocatableObject as IEntityMapObject)?.GuidValue != result?.InnerResult?.Id)
            {
                // The clear runs in the background; a failure is only traced.
                _mapService.SelectAsync(null).OnException(exception =>
                {
                    Application.Current.Trace("Error while trying to clear map selection after search result pressed in SearchPage", exception);
                }).FireAndForget();
            }

            try
            {
                // A failure to clear the pin is written to the console and does not stop the
                // selection.
                _mapService.ClearSearchPin();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            result?.OnTappedCommand?.Execute(result);
            NavigationService.GoBackAsync().FireAndForget();
        }
    }
}
