/*
 * Drives the map page. It loads the chosen map's record, picks an engine for the map's provider,
 * queries map objects for the visible area, and keeps MapObjects and the engine's views in step
 * with provider updates, filters and selection. Query results and provider invalidations are
 * filtered by entity type and by bounds before they reach MapObjects. MapObjects'
 * CollectionChanged events queue inserts and removals, and a debounced handler turns them into
 * engine views on the main thread. Entity state updates are buffered per identifier under
 * _entitiesStateLock and flushed by a second debouncer, while _isLoadedSemaphore guards _isLoaded
 * so navigation, reconnection and map switching share one initial load.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Data;
using Lantedor.Mobile.Maps.Interfaces;
using Lantedor.Mobile.MissionControl.Data;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Events;
using Prism.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Debouncer = Lantedor.Mobile.Core.Helpers.Debouncer;
using IDiagnosticService = Lantedor.Mobile.Interfaces.Services.IDiagnosticService;

namespace Lantedor.Mobile.Maps.Pages.ViewModels
{
    /// <summary>
    /// MapPage content implementation.
    /// </summary>
    [PrivilegeUsage("{17574dde-92d5-430b-b4ab-24b50b48d063}")]
    public sealed class MapPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// The 3000 ms limit above which TraceMapLoadingTime reports a performance trace. The
        /// comparison is strict, so a load of exactly 3000 ms is not reported. It is also passed as
        /// the last argument of the map-view debouncer.
        /// </summary>
        private const int MapLoadedTraceThresholdInMs = 3000;

        /// <summary>
        /// Index of MapObjects by GuidValue. It is changed only under lock(MapObjects) together
        /// with the collection. AddMapObjects uses it to skip duplicates, and RemoveMapObjects uses
        /// it to find the stored instance.
        /// </summary>
        private readonly Dictionary<Guid, IMapObject> _mapObjectsDictionary = new Dictionary<Guid, IMapObject>();
        /// <summary>
        /// Pending state payloads keyed by payload Identifier, guarded by _entitiesStateLock. A
        /// newer payload with the same identifier overwrites the older one, so only the last one
        /// per identifier reaches the flush.
        /// </summary>
        private readonly Dictionary<Guid, StateUiPayload> _deferredEntitiesStateChange = new Dictionary<Guid, StateUiPayload>();
        private readonly object _entitiesStateLock = new object();
        /// <summary>
        /// Created in the constructor with OnDebounceEntityStatesChanged as its handler. It is
        /// triggered by every received state payload.
        /// </summary>
        private readonly Debouncer _entityStatesDebouncer;

        /// <summary>
        /// Entity id the page was opened to preview; Guid.Empty means no preview. While it is set,
        /// AddMapObjects admits only the object whose Link equals it, and the id also goes into the
        /// query context. Forward navigation resets it.
        /// </summary>
        private Guid _previewEntity;
        /// <summary>
        /// Set to true once ZoomOnEntity ran for the previewed entity. This class never sets it
        /// back to false, so the preview zoom happens once per view model.
        /// </summary>
        private bool _hasZoomedOnPreviewEntity;
        /// <summary>
        /// Entity id waiting to be selected once it shows up in MapObjects.
        /// OnSelectionTargetRequested and preview navigation set it, and DisplayViewableMapObjects
        /// consumes it.
        /// </summary>
        private Guid _targetedId;
        /// <summary>
        /// False until the first OnDebounceMapViewChanged run. That first run bypasses
        /// CanQueryBounds. Afterwards RefreshEntitiesAsync and OnMapEngineChanged trigger the view
        /// debouncer themselves.
        /// </summary>
        private bool _initialQueryDone;
        private readonly Debouncer _mapViewChangedDebouncer;
        /// <summary>
        /// Replaced at the start of each view-changed run after cancelling the previous one. An
        /// older query that finishes late sees its token cancelled, so it neither applies results
        /// nor clears IsRefreshing.
        /// </summary>
        private CancellationTokenSource _mapViewChangedCancellationToken;
        /// <summary>
        /// The object the drawer last accepted. It is recorded only when SetRequestedAsync returns
        /// true, and OnSelectedEntityChanged uses it to avoid reopening the drawer for the same
        /// object.
        /// </summary>
        private IMapObject _lastSelectedLocatable;
        /// <summary>
        /// InitializeMapEntities restarts it, and the first PostCreateViews afterwards stops it.
        /// Later view batches find it stopped and trace nothing.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Area shown when the engine reports Loaded. UpdateMapContext also falls back to it while
        /// the engine has no view area.
        /// </summary>
        private IBounds _initialViewArea;
        /// <summary>
        /// Supplied through the map navigation parameters. ExecuteChooseCoordinateCommand completes
        /// it with the picked coordinate.
        /// </summary>
        private TaskCompletionSource<Lantedor.Mobile.Interfaces.Pages.Map.Results> _taskCompletion;
        // Without the advanced settings, the objects are shown at any width of the view, at most
        // as many as the settings may allow.
        private int _viewEntityDistanceInKm = -1;
        /// <summary>
        /// Cap passed to FilterMapObjectsInBounds. SetupViewFromConfig can lower it, but never
        /// above 5000.
        /// </summary>
        private int _viewEntityMaxCount = 5_000;

        /// <summary>
        /// Gets the definition of the default map view.
        /// </summary>
        public IBounds DefaultViewArea { get; private set; }

        /// <summary>
        /// True once this page has started loading a map. OnDisconnectedAsync clears it so the next
        /// connection or navigation loads again; every read and write goes through
        /// _isLoadedSemaphore.
        /// </summary>
        private bool _isLoaded;
        private readonly SemaphoreSlim _isLoadedSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Engine views keyed by their map object's GuidValue. Additions, removals and clears run
        /// inside main-thread callbacks.
        /// </summary>
        private readonly Dictionary<Guid, IMapObjectView> _views = new Dictionary<Guid, IMapObjectView>();
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IMapService _mapService;
        private readonly IMapPresetsService _mapPresetsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDiagnosticService _diagnosticService;
        private readonly IToastMessageService _toastMessageService;
        private readonly ICameraPresenterService _cameraPresenterService;
        private readonly IGeolocationService _geolocationService;
        private readonly IPersistentSettingsService _persistentSettingsService;

        private bool _hasPresets;

        /// <summary>
        /// Gets or sets whether the current map filter has presets.
        /// </summary>
        public bool HasPresets
        {
            get { return _hasPresets; }
            set { SetProperty(ref _hasPresets, value); }
        }

        private DrawerViewModel _drawer;

        /// <summary>
        /// Gets the drawer view model.
        /// </summary>
        public DrawerViewModel Drawer
        {
            get => _drawer;
            // SetProperty receives OnDrawerChanged, which hooks the new drawer's shown and hidden
            // events.
            set => SetProperty(ref _drawer, value, OnDrawerChanged);
        }

        private string _errorMessage;

        /// <summary>
        /// Gets an error message to display in the map. This message is meant to be set when an error occurs that will prevent the map from loading.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        private bool _hasMap;

        /// <summary>
        /// Gets whether a valid map can be displayed
        /// </summary>
        public bool HasMap
        {
            get { return _hasMap; }
            set { SetProperty(ref _hasMap, value); }
        }

        private bool _hasSelectedItem;

        /// <summary>
        /// Gets whether a map object has been selected
        /// </summary>
        public bool HasSelectedItem
        {
            get => _hasSelectedItem;
            // Set by selection events and read by RestoreGeolocationMode, which passes it to the
            // engine.
            set => SetProperty(ref _hasSelectedItem, value);
        }

        private bool _isMapLoaded;

        /// <summary>
        /// Gets if the map has finished being loaded
        /// </summary>
        public bool IsMapLoaded
        {
            // Set when the engine raises Loaded and cleared in Destroy. SearchCommand and
            // MapOptionCommand can only run while it is true.
            get { return _isMapLoaded; }
            set { SetProperty(ref _isMapLoaded, value); }
        }

        private bool _isPlatformAndroid;

        /// <summary>
        /// Gets or sets whether the platform is Android.
        /// </summary>
        public bool IsPlatformAndroid
        {
            get { return _isPlatformAndroid; }
            set { SetProperty(ref _isPlatformAndroid, value); }
        }

        private bool _isRefreshing;

        /// <summary>
        /// Gets if the provider is updating its items.
        /// </summary>
        public bool IsRefreshing
        {
            // Reports true only while a refresh is flagged and the engine's geolocation mode is
            // Disabled. With no engine, the lifted comparison is false, so the getter returns
            // false.
            get => _isRefreshing && MapEngine?.GeolocationMode == GeolocationMode.Disabled;
            private set => SetProperty(ref _isRefreshing, value);
        }

        private bool _locationPickerMode;

        /// <summary>
        /// Gets whether the page is in location picker mode.
        /// </summary>
        public bool LocationPickerMode
        {
            // While true, provider invalidations are ignored and view changes update the context
            // without querying objects.
            get { return _locationPickerMode; }
            set { SetProperty(ref _locationPickerMode, value); }
        }

        private MapEngineViewModel _mapEngine;

        /// <summary>
        /// Gets the map view model.
        /// </summary>
        public MapEngineViewModel MapEngine
        {
            get { return _mapEngine; }
            // The old engine is unsubscribed before the swap and the current one subscribed after
            // it. Assigning the same engine again therefore still leaves exactly one set of
            // handlers attached.
            set
            {
                if (_mapEngine != null)
                {
                    UnsubscribeMapEngine();
                }

                SetProperty(ref _mapEngine, value, OnMapEngineChanged);
                SubscribeMapEngine();
            }
        }

        private IMapEngineImplementation _mapEngineImplementation;

        /// <summary>
        /// Gets the current map engine.
        /// </summary>
        public IMapEngineImplementation MapEngineImplementation
        {
            get { return _mapEngineImplementation; }
            set { SetProperty(ref _mapEngineImplementation, value); }
        }

        private Guid _mapId;

        /// <summary>
        /// Gets the current map id.
        /// </summary>
        public Guid MapId
        {
            get { return _mapId; }
            private set
            {
                // The engine is told only when the id actually changes. SetInitialViewAsync writes
                // _mapId directly, so it does not go through this setter.
                if (_mapId != value)
                {
                    _mapId = value;
                    _mapEngine?.SetMapId(_mapId);
                }
            }
        }

        private int _maxZoom;

        /// <summary> 
        /// Gets the maximum zoom of the current map.  
        /// </summary>
        public int MaxZoom
        {
            get { return _maxZoom; }
            // Stored, and forwarded to the engine if one exists. ZoomOnMapObject zooms
            // non-geolocalised maps to MaxZoom - 1.
            private set
            {
                _maxZoom = value;

                if (MapEngine != null)
                {
                    MapEngine.MaxZoom = value;
                }
            }
        }

        /// <summary>
        /// Gets the collection of map objects to display
        /// </summary>
        public ObservableCollection<IMapObject> MapObjects { get; } = new ObservableCollection<IMapObject>();

        private bool _isGeoLocalisedMap;

        /// <summary>
        /// Gets whether the selected map is geolocalised.
        /// </summary>
        public bool IsGeoLocalisedMap
        {
            get { return _isGeoLocalisedMap; }
            private set { SetProperty(ref _isGeoLocalisedMap, value); }
        }

        /// <summary>
        /// Defines the map filter entity types when no entity types are restricted.
        /// </summary>
        public IList<string> DefaultEntityTypes { get; set; } = new List<string>();

        private bool _previewMode;

        /// <summary>
        /// Gets or sets whether the map is in preview mode. This mode prevents loading new map objects when panning/zooming.
        /// </summary>
        public bool PreviewMode
        {
            // Set in OnNavigatedTo when a preview entity, an explicit view area or picker mode is
            // requested. It selects modal back navigation, suppresses the drawer on selection, and
            // keeps Destroy from releasing the map control.
            get { return _previewMode; }
            private set { SetProperty(ref _previewMode, value); }
        }

        private bool _isMapSelectionEnabled;

        /// <summary>
        /// Gets whether the user can change maps.
        /// </summary>
        public bool IsMapSelectionEnabled
        {
            // Read once from the map service in the constructor.
            get { return _isMapSelectionEnabled; }
            private set { SetProperty(ref _isMapSelectionEnabled, value); }
        }

        /// <summary>
        /// Current type filter and offline-user switch. InitialiseMapFilter fills it from persisted
        /// settings, and OnCommandMapFilterExecute updates it and persists its changes.
        /// </summary>
        private readonly MapPageFilter _mapPageFilter = new MapPageFilter();
        private bool _isLeafletMap;
        private readonly IWorkspace _workspace;
        /// <summary>
        /// Taken from the map record. It selects the engine implementation and is carried in every
        /// map context and query context.
        /// </summary>
        private Guid _providerId;

        /// <summary>
        /// Gets whether the current map engine is leaflet.
        /// </summary>
        public bool IsLeafletMap
        {
            get => _isLeafletMap;
            private set => SetProperty(ref _isLeafletMap, value);
        }

        /// <summary>
        /// Gets whether the client is able to fetch alerts.
        /// </summary>
        public bool SupportsAlerts { get; }

        /// <summary>
        /// Gets the current view area
        /// </summary>
        public IBounds ViewArea { get; private set; }

        /// <summary>
        /// Gets the command that is executed when the search button is clicked.
        /// </summary>
        public ActionCommand SearchCommand { get; }

        /// <summary>
        /// Gets the command that is executed when the search option is clicked.
        /// </summary>
        public ActionCommand MapOptionCommand { get; }

        /// <summary>
        /// Gets the command that is executed when the open side menu button is clicked.
        /// </summary>
        public ActionCommand OpenSideMenuCommand { get; }

        /// <summary>
        /// Gets the command that is executed when the go back button is clicked.
        /// </summary>
        public ActionCommand GoBackCommand { get; }

        /// <summary>
        /// Set the map to display the complete definition area defined on the map server
        /// </summary>
        public ActionCommand ShowDefaultViewAreaCommand { get; }

        /// <summary>
        /// Navigates to the presets page.
        /// </summary>
        public ActionCommand ShowPresetsCommand { get; }

        /// <summary>
        /// Enable geolocation tracking
        /// </summary>
        public ActionCommand ToggleTrackingCommand { get; }

        /// <summary>
        /// Command that will trigger the map chooser page.
        /// </summary>
        public ActionCommand SelectMapCommand { get; }

        /// <summary>
        /// Gets the command that is executed when zooming in or out on the map.
        /// </summary>
        public ActionCommand<bool?> ZoomCommand { get; }

        /// <summary>
        /// Gets the command that is executed when choosing the current coordinate.
        /// </summary>
        public ActionCommand ChooseCoordinateCommand { get; }

        /// <summary>
        /// Gets the set of extra actions to display for the page.
        /// </summary>
        public IReadOnlyCollection<IExternalModuleAction> ExternalModuleActions { get; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MapPageViewModel(INavigationService navigationService,
                                IWorkspace workspace,
                                IWorkspaceSecurityCenterClient scClient,
                                IMapService mapService,
                                IEventAggregator eventAggregator,
                                IDiagnosticService diagnosticService,
                                IToastMessageService toastMessageService,
                                ICameraPresenterService cameraPresenterService,
                                IGeolocationService geolocationService,
                                IExternalModuleActionService externalModuleActionService,
                                IMapPresetsService mapPresetsService,
                                IPersistentSettingsService persistentSettingsService)
            : base(navigationService)
        {
            // Services are stored before the subscriptions below, because the subscription helpers
            // read these fields.
            _mapService = mapService;
            _mapPresetsService = mapPresetsService;
            _eventAggregator = eventAggregator;
            _diagnosticService = diagnosticService;
            _toastMessageService = toastMessageService;
            _workspaceSecurityCenterClient = scClient;
            _cameraPresenterService = cameraPresenterService;
            _geolocationService = geolocationService;
            _persistentSettingsService = persistentSettingsService;
            IsPlatformAndroid = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android;

            ExternalModuleActions = externalModuleActionService.GetActions(this);
            _workspace = workspace;

            SubscribeMapService();
            SubscribeDiagnosticService();
            SubscribeEvents();
            SubscribeMapObjects();

            Title = ResourcesProvider.GetString("STR_MAPS");
            // True only when the advanced settings hold "Alerts" with the value true. Missing
            // settings give false.
            SupportsAlerts = _workspaceSecurityCenterClient.AdvancedSettings?.ContainsKeyWithValue("Alerts", true) ?? false;

            // Search is available only while the map is loaded and the page is not busy.
            // OnCommandSearchExecute sets IsBusy during its navigation, which disables the command
            // meanwhile.
            SearchCommand = new ActionCommand(OnCommandSearchExecute, () => !IsBusy && IsMapLoaded)
                .ObservesProperty(() => IsBusy)
                .ObservesProperty(() => IsMapLoaded);
            MapOptionCommand = new ActionCommand(OnCommandMapFilterExecute, () => IsMapLoaded)
                .ObservesProperty(() => IsMapLoaded);
            OpenSideMenuCommand = new ActionCommand(OnCommandOpenSideMenuExecute);
            GoBackCommand = new ActionCommand(async () => await OnCommandGoBackExecute());
            // The command passes true, so the default area is shown with animation.
            // OnMapEngineLoaded calls the same method without animation.
            ShowDefaultViewAreaCommand = new ActionCommand(() => ExecuteShowDefaultViewAreaCommand(true));
            ShowPresetsCommand = new ActionCommand(() => ExecuteShowPresetsCommand(true));
            ToggleTrackingCommand = new ActionCommand(() =>
            {
                MapEngine?.ExecuteToggleTrackingCommand();
            });
            SelectMapCommand = new ActionCommand(async () => await ExecuteSelectMapCommand());
            ZoomCommand = new ActionCommand<bool?>(ExecuteZoomCommand);
            ChooseCoordinateCommand = new ActionCommand(async () => await ExecuteChooseCoordinateCommand());

            HookMapObjectProviders();

            // Each debouncer gets its handler here. OnMapObjectsCollectionChanged,
            // OnMapEngineViewChanged and OnEntityStateUIUpdateReceived call Trigger on them.
            _debounceCreateViews = new Debouncer(true, OnDebounceCreateViews, 250, 1000);
            _mapViewChangedDebouncer = new Debouncer(true, OnDebounceMapViewChanged, 500, MapLoadedTraceThresholdInMs);
            _entityStatesDebouncer = new Debouncer(true, OnDebounceEntityStatesChanged, 250, 1000);
            SetupViewFromConfig();

            IsMapSelectionEnabled = _mapService.IsMapSelectionEnabled;

            // The filter has to be built before its selected types are pushed to every provider on
            // the next line.
            InitialiseMapFilter();
            UpdateAllowedMapObjectToProviders();
        }

        /// <summary>
        /// Refreshes the entities in the map by querying the server.
        /// </summary>
        /// <param name="mapId">The compound key for the map.</param>
        /// <param name="initialViewArea">The initial default view area of the map.</param>
        public async Task RefreshEntitiesAsync(Guid mapId, IBounds initialViewArea)
        {
            // When logged off, nothing is loaded and IsRefreshing stays set until a later
            // view-changed run clears it.
            if (!_workspaceSecurityCenterClient.IsLoggedOn)
            {
                IsRefreshing = true;
                return;
            }

            try
            {
                // With no explicit area, the context's last saved ViewArea is reused.
                // OnConnectedAsync passes null, so a reconnect restores the area that
                // UpdateMapContext last stored.
                if (initialViewArea == null)
                {
                    var context = _mapService.CurrentContext;
                    if (context != null)
                    {
                        initialViewArea = context.ViewArea;
                    }
                }
                await SetInitialViewAsync(mapId, initialViewArea);

                // Before the first query, the refresh only prepares the map, and the first query
                // is left to the view-changed path.
                if (_initialQueryDone)
                {
                    // Update current map view
                    _mapViewChangedDebouncer.Trigger();
                }

                // SetInitialViewAsync reports failures through ErrorMessage instead of throwing,
                // so they are traced here as a warning.
                if (!HasMap && !string.IsNullOrEmpty(ErrorMessage))
                {
                    Xamarin.Forms.Application.Current.Trace("Warning", "Unable to load map", ErrorMessage, this);
                }
            }
            catch (Exception ex)
            {
                // Any exception is traced and swallowed, so callers always get a completed task.
                Xamarin.Forms.Application.Current.Trace("Error occured while refreshing map entities", ex, this);
            }
        }

        /// <summary>
        /// The drawer decides whether the back press is handled. Without a drawer, false is
        /// returned.
        /// </summary>
        public override bool OnAndroidBackButtonPressed() => Drawer?.OnAndroidBackButtonPressed() ?? false;

        #region Drawer

        private void SubscribeDrawer()
        {
            if (Drawer != null)
            {
                Drawer.DrawerHidden += OnDrawerHidden;
                Drawer.DrawerShown += OnDrawerShown;
            }
        }

        private void UnsubscribeDrawer()
        {
            if (Drawer != null)
            {
                Drawer.DrawerHidden -= OnDrawerHidden;
                Drawer.DrawerShown -= OnDrawerShown;
            }
        }

        #endregion

        #region Subscribe/Unsubscribe Events

        private void SubscribeMapEngine()
        {
            if (MapEngine != null)
            {
                MapEngine.Loaded += OnMapEngineLoaded;
                MapEngine.ViewChanged += OnMapEngineViewChanged;
            }
        }

        private void UnsubscribeMapEngine()
        {
            if (MapEngine != null)
            {
                MapEngine.Loaded -= OnMapEngineLoaded;
                MapEngine.ViewChanged -= OnMapEngineViewChanged;
            }
        }

        private void SubscribeDiagnosticService()
        {
            if (_diagnosticService != null)
            {
                _diagnosticService.SnapshotRequested += OnDiagnosticServiceSnapshotRequested;
            }
        }

        private void UnsubscribeDiagnosticService()
        {
            if (_diagnosticService != null)
            {
                _diagnosticService.SnapshotRequested -= OnDiagnosticServiceSnapshotRequested;
            }
        }

        private void SubscribeMapService()
        {
            if (_mapService != null)
            {
                _mapService.SelectionTargetRequested += OnSelectionTargetRequested;
                _mapService.SelectedLocatableObjectChanged += OnSelectedEntityChanged;
                _mapService.ExposeItemsRequested += OnExposeItemsRequested;
            }
        }

        private void UnsubscribeMapService()
        {
            if (_mapService != null)
            {
                _mapService.SelectionTargetRequested -= OnSelectionTargetRequested;
                _mapService.SelectedLocatableObjectChanged -= OnSelectedEntityChanged;
                _mapService.ExposeItemsRequested -= OnExposeItemsRequested;
            }
        }

        private void SubscribeEvents()
        {
            _eventAggregator?.GetEvent<StateUiUpdateEvent>()?.Subscribe(OnEntityStateUIUpdateReceived, EventAggregator.CallOnUIThread);
        }

        private void UnsubscribeEvents()
        {
            _eventAggregator?.GetEvent<StateUiUpdateEvent>()?.Unsubscribe(OnEntityStateUIUpdateReceived);
        }

        private void SubscribeMapObjects()
        {
            if (MapObjects != null)
                MapObjects.CollectionChanged += OnMapObjectsCollectionChanged;
        }

        private void UnsubscribeMapObjects()
        {
            if (MapObjects != null)
                MapObjects.CollectionChanged -= OnMapObjectsCollectionChanged;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs under lock(MapObjects) so it cannot interleave with clearing or removal. In preview
        /// mode only the object linked to the preview entity passes, so objects with a null Link
        /// are skipped. Duplicates by GuidValue are skipped too: a batch holding two objects with
        /// the same GuidValue adds only the first.
        /// </summary>
        private void AddMapObjects(IEnumerable<IMapObject> mapObjects)
        {
            lock (MapObjects)
            {
                foreach (IMapObject mapObject in mapObjects)
                {
                    if (_previewEntity != Guid.Empty && _previewEntity != mapObject.Link)
                        continue;

                    if (!_mapObjectsDictionary.ContainsKey(mapObject.GuidValue))
                    {
                        MapObjects.Add(mapObject);
                        _mapObjectsDictionary.Add(mapObject.GuidValue, mapObject);
                    }
                }
            }
        }

        private void ClearMapObjects()
        {
            lock (MapObjects)
            {
                _mapObjectsDictionary.Clear();
                MapObjects.Clear();
            }
        }

        /// <summary>
        /// Updates objects that already have a view instead of replacing it. IsPrefetched is copied
        /// when both objects are MobileMapObject, and the coordinates are copied onto the view's
        /// own object before RequestUpdate. Objects without a view are ignored.
        /// </summary>
        private void InvalidateMapObjects(IEnumerable<IMapObject> mapObjects)
        {
            foreach (IMapObject entity in mapObjects)
            {
                if (_views.TryGetValue(entity.GuidValue, out IMapObjectView view))
                {
                    if (view.MapObject is MobileMapObject oldMapObject && entity is MobileMapObject newMapObject)
                    {
                        oldMapObject.IsPrefetched = newMapObject.IsPrefetched;
                    }

                    view.MapObject.Latitude = entity.Latitude;
                    view.MapObject.Longitude = entity.Longitude;
                    view.RequestUpdate();
                }
            }
            //if the current selected locatable was updated we need to update its location.
            if (_mapService.SelectedLocatableObject != null && mapObjects.Any(item => item.GuidValue == _mapService.SelectedLocatableObject.GuidValue))
                MoveToEntity(MapObjects.ToList(), _mapService.SelectedLocatableObject.GuidValue);
        }

        /// <summary>
        /// Removes the stored instance found by GuidValue, so a caller may pass a different
        /// instance carrying the same id. Unknown ids are ignored.
        /// </summary>
        private void RemoveMapObjects(IEnumerable<IMapObject> mapObjects)
        {
            lock (MapObjects)
            {
                foreach (IMapObject mapObject in mapObjects)
                {
                    if (_mapObjectsDictionary.TryGetValue(mapObject.GuidValue, out var mapObjectToRemove))
                    {
                        MapObjects.Remove(mapObjectToRemove);
                        _mapObjectsDictionary.Remove(mapObjectToRemove.GuidValue);
                    }
                }
            }
        }

        /// <summary>
        /// Only the listed fields are fetched. A missing map or the default map id sets the
        /// no-default-map error and returns, leaving the previous engine implementation and zoom
        /// untouched.
        /// </summary>
        private async Task SetInitialViewAsync(Guid mapId, IBounds initialViewArea)
        {
            ErrorMessage = string.Empty;
            IMapEntity map = await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(mapId, new[] { "Id", "Name", "GeoLocalized", "ProviderId", "MaxZoom" });
            if (map == null || map.Id == Guids.DefaultMapId)
            {
                ErrorMessage = ResourcesProvider.GetString("STR_MAPS_ERROR_NODEFAULTMAP");
                HasMap = false;
                return;
            }


            ErrorMessage = string.Empty;
            // Cleared before the provider lookup so a stale engine implementation is not kept if
            // the later lookup fails.
            MapEngineImplementation = null;
            // The backing field is written directly, so the engine's SetMapId is not called here.
            // OnMapEngineChanged and UpdateMapContext use MapId later.
            _mapId = map.Id;
            Title = map.Name;

            // An explicit area wins. Otherwise the default area is fetched, and the finally
            // assigns whatever DefaultViewArea holds, so a failed fetch leaves the value from
            // before the call.
            if (initialViewArea != null)
            {
                _initialViewArea = initialViewArea;
            }
            else
            {
                try
                {
                    DefaultViewArea = await _mapService.GetMapDefaultViewAsync(_mapId);
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.Trace("Exception thrown while trying to update the map's default view", e, this);
                }
                finally
                {
                    _initialViewArea = DefaultViewArea;
                }
            }

            _providerId = map.ProviderId;
            // The provider id picks the engine. When none exists, the unsupported-provider error
            // is set and MaxZoom and IsGeoLocalisedMap keep their previous values.
            MapEngineImplementation = _mapService.GetMapEngineForProvider(_providerId);
            if (MapEngineImplementation == null)
            {
                ErrorMessage = ResourcesProvider.GetString("STE_MESSAGE_INFO_MAP_PROVIDER_NOT_SUPPORTED");
                HasMap = false;
                return;
            }
            MaxZoom = map.MaxZoom;
            IsGeoLocalisedMap = map.GeoLocalized;
        }

        /// <summary>
        /// Selected types become the supported types that also appear in the persisted allowed
        /// list. For example, supported [Camera, Door] and allowed [Door] gives [Door], while
        /// allowed [] gives both. The loop walks DefaultEntityTypes, a separate copy, so removing
        /// from the selected list does not disturb it.
        /// </summary>
        private void InitialiseMapFilter()
        {
            _mapPageFilter.SelectedEntityTypes = _mapService.GetSupportedMapObjectFromProviders().ToList(); // Initialise a list for all the entities supported in all the MapObjectProvider
            DefaultEntityTypes = _mapPageFilter.SelectedEntityTypes.ToList(); // Keep a copy of that list of entities for when the list of entities is not restrained

            try
            {
                // deselect the entities that are not present in the intersection of
                // MapObjectProvider array and the user allowedMapObject settings
                foreach (var entity in DefaultEntityTypes)
                {
                    if (!_persistentSettingsService.MapFilterAllowedEntityTypes.Contains(entity))
                    {
                        _mapPageFilter.SelectedEntityTypes.Remove(entity);
                    }
                }
                if (_mapPageFilter.SelectedEntityTypes.Count.Equals(0)) // Always show something by default
                    _mapPageFilter.SelectedEntityTypes = DefaultEntityTypes.ToList();

                _mapPageFilter.ShowOfflineUsers = _persistentSettingsService.MapFilterShowOfflineUsers;
            }
            catch (Exception e)
            {
                // A failure part way leaves the filter as far as it got. Because the exception is
                // traced and not rethrown, the constructor and OnNavigatedTo continue.
                Xamarin.Forms.Application.Current.Trace("An error has occurred while initializing map filter", e, this);
            }
        }

        private void SetupViewFromConfig()
        {
            // Only positive values are used, with a floor of 5: 3 becomes 5 and 12 stays 12.
            // Without the setting, the -1 default turns off the width check in CanQueryBounds.
            if (_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue("ViewEntityDistanceInKm", out int viewInKm) && viewInKm > 0)
            {
                _viewEntityDistanceInKm = Math.Max(viewInKm, 5);
            }

            if (_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue("ViewEntityMaxCount", out int maxEntities))
            {
                // Capped at 5000: 8000 becomes 5000 and 200 stays 200.
                _viewEntityMaxCount = Math.Min(maxEntities, 5_000);
            }
        }

        /// <summary>
        /// Every provider registered in the workspace reports changes to OnProviderInvalidated.
        /// UnhookMapObjectProvidersAsync removes these handlers.
        /// </summary>
        private void HookMapObjectProviders()
        {
            ReadOnlyCollection<IMapObjectProvider> providers = _workspace.Components.Get<IMapObjectProvider>();
            if (providers != null)
            {
                foreach (IMapObjectProvider provider in providers)
                {
                    provider.Invalidated += OnProviderInvalidated;
                }
            }
        }

        private void UpdateAllowedMapObjectToProviders()
        {
            ReadOnlyCollection<IMapObjectProvider> providers = _workspace.Components.Get<IMapObjectProvider>();
            if (providers != null)
            {
                foreach (IMapObjectProvider provider in providers)
                {
                    // Each provider gets its own copy of the selected types, so later edits to the
                    // filter list do not reach it until this method runs again.
                    provider.UpdateAllowedEntityType(_mapPageFilter.SelectedEntityTypes.ToList());
                }
            }
        }

        /// <summary>
        /// Providers are detached and cleared one at a time. A provider whose ClearAsync throws is
        /// traced and the loop continues with the next one.
        /// </summary>
        private async Task UnhookMapObjectProvidersAsync()
        {
            ReadOnlyCollection<IMapObjectProvider> providers = _workspace.Components.Get<IMapObjectProvider>();
            if (providers != null)
            {
                foreach (IMapObjectProvider provider in providers)
                {
                    provider.Invalidated -= OnProviderInvalidated;
                    try
                    {
                        await provider.ClearAsync();
                    }
                    catch (Exception ex)
                    {
                        Xamarin.Forms.Application.Current.Trace(string.Format(
                            "Unable to clear provider {0}", provider.GetType()), ex);
                    }
                }
            }
        }

        /// <summary>
        /// The map id is pushed to the engine first. IsLeafletMap is derived from the engine's
        /// interface, and once the first query has run, a fresh query is triggered for the new
        /// engine.
        /// </summary>
        private void OnMapEngineChanged()
        {
            MapEngine?.SetMapId(MapId);
            IsLeafletMap = MapEngine is Windows.Controls.Interfaces.ILeafletMapEngine;

            if (_initialQueryDone)
            {
                // Update current map view
                _mapViewChangedDebouncer.Trigger();
            }

            // The map service gets the new engine, or null when the engine is removed, if it owns
            // a map control.
            if (_mapService is IMapControlOwner mapControlOwner)
            {
                mapControlOwner.SetMapControl(_mapEngine);
            }

            var hasMapEngine = MapEngine != null;

            if (hasMapEngine)
            {
                ErrorMessage = string.Empty;

                // LoadLayers is async void, so layer creation carries on after this method returns
                // and reports its own errors.
                LoadLayers();

                // On Android, the tracking status is checked before the saved geolocation mode is
                // restored.
                if (_isPlatformAndroid)
                {
                    MapEngine?.CheckTrackingStatus();
                    RestoreGeolocationMode();
                }
            }
            else
            {
                ErrorMessage = ResourcesProvider.GetString("STE_MESSAGE_INFO_MAP_PROVIDER_NOT_SUPPORTED");
                HasMap = false;
            }
        }

        /// <summary>
        /// One context is built and shared by all supported providers. Layers are inserted in
        /// provider order, providers returning null are skipped, and an exception stops the
        /// providers that remain.
        /// </summary>
        private async void LoadLayers()
        {
            try
            {

                ReadOnlyCollection<IMapLayerProvider> providers = _workspace.Components.Get<IMapLayerProvider>();
                if (providers != null)
                {
                    IMapContext mapContext = UpdateMapContext();
                    foreach (IMapLayerProvider provider in providers.Where(provider => provider.IsSupported(mapContext)))
                    {
                        var layers = await provider.CreateLayersAsync(mapContext);
                        if (layers is null)
                        {
                            continue;
                        }

                        _mapEngine.InsertLayers(layers);
                    }
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while loading map layers", e, this);
            }
        }

        /// <summary>
        /// Updates the map context stored in the current map service based on the current view.
        /// </summary>
        /// <returns>Returns the updated map context.</returns>
        private IMapContext UpdateMapContext()
        {
            // Returns null and leaves ViewArea and the service context untouched when there is no
            // engine.
            if (_mapEngine is null)
                return null;

            // The engine's area is preferred, then the initial area, then the default area. Until
            // the engine reports an area, the context therefore still describes where the map is
            // about to go.
            ViewArea = _mapEngine.ViewArea;
            if (ViewArea is null)
            {
                ViewArea = _initialViewArea ?? DefaultViewArea;
            }

            var supportedTypes = _mapEngine.SupportedMapObjectTypes;
            MapContext updatedContext = new MapContext(MapId, _providerId, ViewArea, supportedTypes);

            // The stored context is what RefreshEntitiesAsync reads back as its fallback view
            // area.
            _mapService.CurrentContext = updatedContext;

            return updatedContext;
        }

        /// <summary>
        /// Does nothing without an engine or with an empty list. Builders are asked in order, and
        /// each one receives only the objects no earlier builder has built.
        /// </summary>
        private async Task CreateViews(IList<IMapObject> mapObjects)
        {
            try
            {
                if (_mapEngine != null && mapObjects.Count != 0)
                {
                    ReadOnlyCollection<IMapObjectViewBuilder> builders = _workspace.Components.Get<IMapObjectViewBuilder>();
                    if (builders != null)
                    {
                        HashSet<Guid> created = new HashSet<Guid>();
                        List<IMapObjectView> createdViews = new List<IMapObjectView>(mapObjects.Count);
                        IMapContext mapContext = UpdateMapContext();
                        foreach (IMapObjectViewBuilder builder in builders)
                        {
                            try
                            {
                                IList<IMapObjectView> views = await builder.CreateViewsAsync(
                                        mapObjects.Where(x => !created.Contains(x.GuidValue)));

                                if (views != null)
                                {
                                    foreach (IMapObjectView view in views)
                                    {
                                        IMapObject viewMapObject = view.MapObject;
                                        // Views are deduplicated by their map object's GuidValue
                                        // across builders. A view whose MapObject is null is
                                        // dropped.
                                        if (viewMapObject != null && !created.Contains(viewMapObject.GuidValue))
                                        {
                                            // The same entity can be obtained from different providers. The first one is retained
                                            createdViews.Add(view);
                                            created.Add(viewMapObject.GuidValue);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing builder is traced and skipped, and the remaining
                                // builders still run.
                                Xamarin.Forms.Application.Current.Trace(
                                        string.Format("Error occurred with MapObjectViewBuilder {0}", builder.UniqueId),
                                        ex, this);
                            }
                        }

                        // Registration happens on the main thread. Ids already in _views are
                        // skipped, so only newly registered views reach PostCreateViews and the
                        // engine.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            List<IMapObjectView> addedViews = new List<IMapObjectView>(createdViews.Count);
                            foreach (IMapObjectView view in createdViews)
                            {
                                IMapObject viewMapObject = view.MapObject;
                                Guid id = viewMapObject.GuidValue;
                                if (!_views.ContainsKey(id))
                                {
                                    _views.Add(id, view);
                                    addedViews.Add(view);
                                }
                            }

                            PostCreateViews(addedViews);
                            _mapEngine.Add(addedViews);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace(
                        "An error has occurred while creating map views", ex, this);
            }
        }

        /// <summary>
        /// The engine and _views are cleared together on the main thread so they never disagree
        /// about which views exist.
        /// </summary>
        private void ClearViews()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _mapEngine?.Clear();
                _views?.Clear();
            });
        }

        /// <summary>
        /// Recenters on the object's coordinate without passing a zoom level.
        /// </summary>
        private void MoveToEntity(IEnumerable<IMapObject> allMapObjects, Guid entity)
        {
            var mapObjectNeeded = GetEntityMapObject(allMapObjects, entity);
            if (mapObjectNeeded != null)
            {
                var coordinate = new GeoCoordinate(mapObjectNeeded.Latitude, mapObjectNeeded.Longitude);

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    _mapEngine.SetView(coordinate);
                });
            }
        }

        private void ZoomOnEntity(IEnumerable<IMapObject> allMapObjects, Guid entity)
        {
            var mapObjectNeeded = GetEntityMapObject(allMapObjects, entity);
            if (mapObjectNeeded != null)
            {
                ZoomOnMapObject(mapObjectNeeded);
            }
        }

        /// <summary>
        /// Geolocalised maps get bounds built from the coordinate with 150.0, applied through the
        /// map service. Other maps center at MaxZoom - 1, so MaxZoom 20 zooms to 19. Both run on
        /// the main thread.
        /// </summary>
        private void ZoomOnMapObject(IMapObject mapObject)
        {
            if (mapObject != null)
            {
                if (IsGeoLocalisedMap)
                {
                    var newBounds = new GeoBounds(new GeoCoordinate(mapObject.Latitude, mapObject.Longitude), 150.0);
                    Device.BeginInvokeOnMainThread(() => _mapService?.SetViewArea(newBounds));
                }
                else
                {
                    var coordinates = new GeoCoordinate(mapObject.Latitude, mapObject.Longitude);
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _mapEngine.SetView(coordinates, MaxZoom - 1));
                }
            }
        }

        /// <summary>
        /// Matches on Link, the entity id, not on GuidValue. An empty id or a null list gives null,
        /// and only the first match is returned.
        /// </summary>
        private IMapObject GetEntityMapObject(IEnumerable<IMapObject> allMapObjects, Guid entity)
        {
            IMapObject mapObject = null;
            if (entity != Guid.Empty && allMapObjects != null)
            {
                mapObject = allMapObjects.FirstOrDefault(item => item.Link == entity);
            }
            return mapObject;
        }

        /// <summary>
        /// This callback is executed after the views are created and added to the map. It is a good place to trace performances.
        /// </summary>
        /// <param name="views">The list of created map object views.</param>
        private void PostCreateViews(IEnumerable<IMapObjectView> views)
        {
            // The first batch after InitializeMapEntities ends the load timing. Entity views then
            // ask for their current state.
            TraceMapLoadingTime();
            PublishEntitiesStateUpdateRequest(views.OfType<IEntityMapObjectView>().ToList());
        }

        private void PublishEntitiesStateUpdateRequest(IList<IEntityMapObjectView> entities)
        {
            // Nothing is published for an empty list. Otherwise one event carries the ids of all
            // the given entity views.
            if (entities.Any())
            {
                List<Guid> entityIds = entities.Select(entity => entity.EntityId).ToList();
                _eventAggregator?.GetEvent<EntityStateUIUpdateRequestEvent>()?.Publish(new EntityStateUIRequestData(entityIds));
            }
        }

        private async Task<List<IMapObject>> QueryMapObjectsAsync(CancellationToken cancellationToken, bool forceQuery = false)
        {
            // The map already query for geolocalised entity
            if (!forceQuery && !CanQueryBounds(ViewArea, isGeolocalised: IsGeoLocalisedMap))
                return new List<IMapObject>();

            // The context carries the preview entity and the geolocalised flag along with the
            // current ViewArea.
            var context = new MapObjectProviderContext(MapId, _providerId, ViewArea, _previewEntity, IsGeoLocalisedMap);

            return await _mapService.QueryMapObjectsAsync(cancellationToken, context);
        }

        /// <summary>
        /// Null bounds never allow a query. On a geolocalised map with a distance limit, the
        /// west-to-east distance along the center latitude is compared with the limit: with a limit
        /// of 10, a view spanning 25 is refused. Non-geolocalised maps with bounds always pass.
        /// </summary>
        private bool CanQueryBounds(IBounds bounds, bool isGeolocalised)
        {
            var canQuery = true;

            if (bounds == null)
            {
                canQuery = false;
            }
            else if (isGeolocalised && _viewEntityDistanceInKm != -1)
            {
                var center = bounds.Center.Latitude;
                var distance = GeoTools.GetDistance(center, bounds.West, center, bounds.East).Value;

                if (distance > _viewEntityDistanceInKm)
                {
                    canQuery = false;
                }
            }

            return canQuery;
        }

        /// <summary>
        /// Views are collected, dropped from _views, and removed from the engine in one call.
        /// Objects without a view are ignored.
        /// </summary>
        private void RemoveViews(IEnumerable<IMapObject> mapObjects)
        {
            var viewsToRemove = new List<IMapObjectView>();
            foreach (IMapObject mapObject in mapObjects)
            {
                if (_views.TryGetValue(mapObject.GuidValue, out IMapObjectView view))
                {
                    viewsToRemove.Add(view);
                    _views.Remove(mapObject.GuidValue);
                }
            }
            _mapEngine.Remove(viewsToRemove);
        }

        /// <summary>
        /// Opens the map browser rooted at the current map's parent area and returns the Guid the
        /// navigation yields.
        /// </summary>
        private async Task<Guid> SelectMapAsync()
        {
            Guid parentAreaId = await _mapService.GetCurrentMapParentAreaIdAsync();
            Pages.MapBrowser.Parameters mapBrowserParameters = new Pages.MapBrowser.Parameters
            {
                InitialRootEntityId = parentAreaId,
            };
            var navigationResult = await NavigationService.NavigateAsyncWithResult<Guid>(
                Lantedor.Mobile.Interfaces.Pages.Navigation.Id + "/" + Pages.MapBrowser.Id, mapBrowserParameters);
            return navigationResult.Result;
        }

        /// <summary>
        /// Only elements that are Entity instances are passed to the camera presenter, and the
        /// method always returns false once the cameras are shown.
        /// </summary>
        private async Task<bool> ShowCameras(List<IElementView> selectedEntities, List<Guid> availableEntities)
        {
            List<Entity> entities = new List<Entity>();
            foreach (var entitySelectionView in selectedEntities)
            {
                object element = entitySelectionView.Element;
                var entity = element as Entity;
                if (entity != null)
                {
                    entities.Add(entity);
                }
            }

            await _cameraPresenterService.ShowCameraFromEntities(entities, availableEntities);

            return false;
        }

        private async Task InitializeMapEntities(Guid mapId, IBounds initialViewArea)
        {
            // IsBusy covers the whole load and is cleared in the finally even when the refresh
            // throws.
            IsBusy = true;
            try
            {
                ClearMapObjects();
                // Restarted before the refresh so the time until the first views appear is
                // measured from here.
                _stopwatch.Restart();
                if (_mapService != null)
                {
                    // Do not unselect item beyond this page (we may be navigating back from Entity description page)
                    if (MapEngine != null)
                    {
                        await _mapService.SelectAsync(null);
                    }

                    // An empty id loads the last used map, or the default map when there is none.
                    if (mapId == Guid.Empty)
                    {
                        IMapEntity lastMapId = await _mapService.GetLastOrDefaultMapAsync();
                        mapId = lastMapId?.Id ?? Guid.Empty;
                    }
                }

                var mapPresetServices = _mapPresetsService?.ForMap(mapId);
                // Presets are checked per map, and HasPresets is false when the presets service is
                // missing.
                HasPresets = mapPresetServices != null && await mapPresetServices.HasPresetsAsync();

                await RefreshEntitiesAsync(mapId, initialViewArea);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Overriden methods

        /// <inheritdoc />
        public override void OnConnected(ConnectionInfo info)
        {
            base.OnConnected(info);
            // The work is started without waiting, and its exceptions are only traced.
            OnConnectedAsync().OnException(ex =>
                Xamarin.Forms.Application.Current.Trace("An exception has occurred while connecting the map page", ex))
                .FireAndForget();
        }

        private async Task OnConnectedAsync()
        {
            // A refresh runs after reconnecting only when the page is not marked loaded, for
            // example after OnDisconnected. The refresh is not awaited, so the semaphore is
            // released before it completes.
            await _isLoadedSemaphore.WaitAsync();
            if (!_isLoaded)
            {
                _isLoaded = true;
                RefreshEntitiesAsync(MapId, null).OnException(ex =>
                {
                    Xamarin.Forms.Application.Current.Trace(
                        $"An exception has occurred while updating map entities for map {MapId}",
                        ex);
                }).FireAndForget();
            }
            _isLoadedSemaphore.Release();
        }

        /// <inheritdoc />
        public override void OnDisconnected()
        {
            base.OnDisconnected();
            OnDisconnectedAsync().OnException(ex =>
                Xamarin.Forms.Application.Current.Trace("An exception has occurred while disconnecting the map page", ex))
                .FireAndForget();
        }

        private async Task OnDisconnectedAsync()
        {
            await _isLoadedSemaphore.WaitAsync();
            // Clearing the flag makes the next connection or navigation reload the map.
            _isLoaded = false;
            _isLoadedSemaphore.Release();
        }

        /// <summary>
        /// The flush runs under the same lock as enqueueing. A payload that carries no data asks
        /// for fresh state for the affected views; one that carries data is applied.
        /// </summary>
        private void OnDebounceEntityStatesChanged()
        {
            lock (_entitiesStateLock)
            {
                foreach (KeyValuePair<Guid, StateUiPayload> pair in _deferredEntitiesStateChange)
                {
                    StateUiPayload stateUiPayload = pair.Value;

                    IStateUiData data = stateUiPayload.Data;
                    // Each payload filters the current engine views itself, so views created since
                    // the payload arrived are included.
                    IEnumerable<IEntityMapObjectView> allEntityMapObjectViews = MapEngine?.Views.OfType<IEntityMapObjectView>();
                    IEnumerable<IEntityMapObjectView> affectedViews = stateUiPayload.FilterViews(allEntityMapObjectViews);
                    if (data != null)
                    {
                        data.ApplyToAffectedViews(affectedViews);
                    }
                    else
                    {
                        PublishEntitiesStateUpdateRequest(affectedViews.ToList());
                    }
                }

                // The queue is emptied inside the lock. A payload that arrives during the flush
                // waits for the lock and goes into the next batch.
                _deferredEntitiesStateChange.Clear();
            }
        }

        private void OnEntityStateUIUpdateReceived(StateUiPayload stateUIPayload)
        {
            // Queue requests in a dedicated thread to avoid UI lock
            lock (_entitiesStateLock)
            {
                // A later payload for the same identifier replaces the queued one. Two updates for
                // the same id before a flush therefore apply only the second.
                if (_deferredEntitiesStateChange.ContainsKey(stateUIPayload.Identifier))
                {
                    _deferredEntitiesStateChange[stateUIPayload.Identifier] = stateUIPayload;
                }
                else
                {
                    _deferredEntitiesStateChange.Add(stateUIPayload.Identifier, stateUIPayload);
                }

                _entityStatesDebouncer.Trigger();
            }
        }

        private async void OnMapEngineLoaded(object sender, EventArgs e)
        {
            if (_mapEngine != null)
            {
                // Marking the map loaded enables the search and filter commands.
                IsMapLoaded = true;

                // The initial area is shown without animation. Without one, the default area is
                // fetched or reused and shown the same way.
                if (_initialViewArea != null)
                {
                    _mapEngine.MoveToRegion(_initialViewArea, false);
                }
                else
                {
                    ExecuteShowDefaultViewAreaCommand(animated: false);
                }

                RestoreGeolocationMode();
            }
        }

        private void RestoreGeolocationMode()
        {
            if (_mapEngine != null)
            {
                // The engine gets the selection and preview state it needs to decide how to
                // restore its geolocation mode.
                _mapEngine.RestoreGeolocationMode(HasSelectedItem, PreviewMode);
            }
        }

        private void TraceMapLoadingTime()
        {
            // Only the first call after a restart does anything, because the stopwatch is stopped
            // here.
            if (_stopwatch.IsRunning)
            {
                _stopwatch.Stop();

                if (_stopwatch.ElapsedMilliseconds > MapLoadedTraceThresholdInMs)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Properties are gathered on the main thread. The view-area entry is Width
                        // multiplied by Height.
                        var properties = TraceHelper.GetPropertiesWithTime(_stopwatch.ElapsedMilliseconds);
                        properties.Add("Map Objects", MapObjects?.Count.ToString());
                        properties.Add("Layers", MapEngine?.Layers?.Count.ToString());

                        if(MapEngine?.ViewArea != null)
                        {
                            properties.Add("View Area Size (W x H)", $"{MapEngine.ViewArea.Width * MapEngine.ViewArea.Height}");
                        }

                        Xamarin.Forms.Application.Current.TracePerformance("Loading Map", properties, null, null);
                    });
                }
            }
        }

        private void OnMapEngineViewChanged(object sender, EventArgs e)
        {
            // Every view change goes through the debouncer to OnDebounceMapViewChanged instead of
            // querying directly.
            _mapViewChangedDebouncer.Trigger();
        }
        #endregion

        #region Commands Actions

        private async Task OnCommandGoBackExecute()
        {
            // In preview mode the page was presented modally, so it goes back with modal
            // navigation.
            await NavigationService.GoBackAsync(null, useModalNavigation: PreviewMode);
        }

        /// <summary>
        /// The default area is fetched only once and then reused. The finally shows whatever
        /// non-null area exists, even after a failed fetch.
        /// </summary>
        private async void ExecuteShowDefaultViewAreaCommand(bool animated)
        {
            if (_mapEngine != null)
            {
                try
                {
                    if (DefaultViewArea == null)
                    {
                        DefaultViewArea = await _mapService.GetMapDefaultViewAsync(_mapId);
                    }
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.Trace("Unable to update the map's default area view", e, this);
                }
                finally
                {
                    if (DefaultViewArea != null)
                    {
                        _mapEngine.ShowViewArea(DefaultViewArea, animated);
                    }
                }
            }
        }

        private async void ExecuteShowPresetsCommand(bool animated)
        {
            if (_mapEngine == null)
                return;
            // With presets, the first IMapPresetItem among the selected results is shown and any
            // others are ignored. Without presets, the default-area command runs instead.
            if (HasPresets)
            {
                var mapPresetsParameters = new Lantedor.Mobile.Interfaces.Pages.EntitySelection.Parameters
                {
                    ElementSelectionHandler = new MapPresetsDelegateHandler(_mapId),
                    NavigationBarName = ResourcesProvider.GetString("STR_LABEL_PRESETS"),
                };

                var result = await NavigationService.NavigateAsyncWithResult<List<object>>(
                    Lantedor.Mobile.Interfaces.Pages.EntitySelection.Id, mapPresetsParameters);

                List<object> selectedItems = result.Result;

                if (selectedItems != null && selectedItems.Any())
                {
                    foreach (var item in selectedItems)
                    {
                        if (item is IMapPresetItem presetItem)
                        {
                            _mapEngine?.ShowViewArea(presetItem.GeoBounds, animated);
                            break;
                        }
                    }
                }
            }
            else
            {
                ShowDefaultViewAreaCommand.Execute();
            }

        }

        private async Task ExecuteSelectMapCommand()
        {
            Guid mapId = await SelectMapAsync();
            Guid? currentMapId = _mapService.CurrentContext?.MapId;
            // Acts only on a non-empty choice that differs from the context's map. With no
            // context, currentMapId is null, so any non-empty choice counts as different.
            if (mapId != Guid.Empty && (mapId != currentMapId))
            {
                // The drawer and views are reset, and the default view and presets fetched, before
                // the semaphore is taken.
                _drawer.ResetRequested();
                ClearViews();
                CloseDrawer();
                DefaultViewArea = await _mapService.GetMapDefaultViewAsync(mapId);
                HasPresets = await _mapPresetsService.ForMap(mapId).HasPresetsAsync();
                await _isLoadedSemaphore.WaitAsync();
                try
                {
                    // Marking the page loaded stops OnNavigatedTo and OnConnectedAsync from
                    // loading the map a second time.
                    _isLoaded = true;
                    await RefreshEntitiesAsync(mapId, DefaultViewArea);
                    if (_mapEngine != null)
                    {
                        // The query is run directly instead of waiting for the debouncer, so the
                        // new map's objects load at once.
                        OnDebounceMapViewChanged();
                        RestoreGeolocationMode();
                    }
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("There was an error trying to initialize the map in ExecuteSelectMapCommand", ex);
                }
                finally
                {
                    _isLoadedSemaphore.Release();
                }
            }
        }

        private void ExecuteZoomCommand(bool? zoomingIn)
        {
            // A null argument zooms out, because it becomes false.
            _mapEngine.Zoom(zoomingIn ?? false);
        }

        private async Task ExecuteChooseCoordinateCommand()
        {
            try
            {
                GeolocationPosition geolocationPosition = null;
                // Device location is tried unless the engine's geolocation mode is Disabled. With
                // no engine, the lifted comparison gives true, so the service is still asked.
                bool isDeviceLocation = MapEngine?.GeolocationMode != GeolocationMode.Disabled;
                if (isDeviceLocation)
                {
                    geolocationPosition = await _geolocationService.GetPositionAsync();
                    isDeviceLocation = geolocationPosition != null;
                }

                // Falls back to the view center when no position was obtained. The result also
                // carries the current view's width and height.
                GeoCoordinate vehicleCoordinate = isDeviceLocation ? new GeoCoordinate(geolocationPosition.Latitude, geolocationPosition.Longitude) : ViewArea.Center;
                Guid mapId = await _mapService.GetAreaIdForCurrentMapAsync() ;
                Lantedor.Mobile.Interfaces.Pages.Map.Results mapPageParameters = new Lantedor.Mobile.Interfaces.Pages.Map.Results
                {
                    MapId = mapId,
                    Coordinate = vehicleCoordinate,
                    GeoBoundsSize = new GeoBoundsSize(ViewArea.Width, ViewArea.Height),
                    IsCurrentDeviceLocation = geolocationPosition != null,
                };
                // TrySetResult leaves an already completed task unchanged, so a repeated choice
                // has no effect.
                _taskCompletion.TrySetResult(mapPageParameters);
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to choose coordinate.", ex);
            }
        }

        private async void OnCommandSearchExecute()
        {
            try
            {
                // IsBusy disables SearchCommand while the search page opens. A failure shows a
                // short toast.
                IsBusy = true;
                var mapSearchParameters = new Pages.MapSearch.Parameters
                {
                    IsGeolocalised = IsGeoLocalisedMap
                };
                await NavigationService.NavigateAsync(Pages.MapSearch.Id, mapSearchParameters,
                    useModalNavigation: true);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while opening map search", e, this);
                _toastMessageService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The filter page gets the default types and the current filter. A null result, or one
        /// equal to the current filter, changes nothing.
        /// </summary>
        private async void OnCommandMapFilterExecute()
        {
            try
            {
                var parameters = new Lantedor.Mobile.Interfaces.Pages.MapFilter.Parameters
                {
                    DefaultEntityTypes = DefaultEntityTypes.ToList(),
                    InitialFilter = _mapPageFilter
                };
                CloseDrawer();
                var mapFilterNavigationResult = await NavigationService.NavigateAsyncWithResult<MapPageFilter>(Pages.MapFilter.Id, parameters);
                MapPageFilter filterResult = mapFilterNavigationResult.Result;
                bool needsRefresh = false;

                if (filterResult != null)
                {
                    if (!filterResult.Equals(_mapPageFilter))
                    {
                        _mapPageFilter.Copy(filterResult);

                        // Persisted types are merged, not replaced. Types that are supported but
                        // deselected are removed, unsupported ones are kept, and new selections
                        // are added. For example, persisted [A, X], supported [A, B] and selected
                        // [B] gives [X, B].
                        var supportedEntities = _mapService.GetSupportedMapObjectFromProviders();
                        var persistentMapFilterAllowedEntityTypes = _persistentSettingsService.MapFilterAllowedEntityTypes;
                        var newMapFilterAllowedEntityTypes = persistentMapFilterAllowedEntityTypes.ToList();

                        foreach (var entity in persistentMapFilterAllowedEntityTypes)
                        {
                            if (!_mapPageFilter.SelectedEntityTypes.Contains(entity) && supportedEntities.Contains(entity))
                                newMapFilterAllowedEntityTypes.Remove(entity);
                        }

                        foreach (var entity in _mapPageFilter.SelectedEntityTypes)
                        {
                            if (!persistentMapFilterAllowedEntityTypes.Contains(entity))
                                newMapFilterAllowedEntityTypes.Add(entity);
                        }

                        _persistentSettingsService.MapFilterAllowedEntityTypes = newMapFilterAllowedEntityTypes;

                        _persistentSettingsService.MapFilterShowOfflineUsers = _mapPageFilter.ShowOfflineUsers;

                        needsRefresh = true;
                    }
                }

                // Providers get the new types, and the clearing Reset drops all views. The direct
                // query then reloads objects under the new filter.
                if (needsRefresh)
                {
                    UpdateAllowedMapObjectToProviders();
                    ClearMapObjects();
                    OnDebounceMapViewChanged();
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while opening map option page", e, this);
                _toastMessageService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private void OnCommandOpenSideMenuExecute()
        {
            // Opens the side menu only when the main page is a FlyoutPage.
            if (Application.Current.MainPage is FlyoutPage flyout)
            {
                flyout.IsPresented = true;
            }
        }

        #endregion

        #region Collection change callbacks

        private void OnProviderInvalidated(object sender, InvalidatedEventArgs e)
        {
            // Location picker mode ignores provider changes.
            if (LocationPickerMode) return;
            var items = new List<IMapObject>();

            if (e.AddedItems != null)
            {
                items.AddRange(e.AddedItems);
            }
            if (e.InvalidatedItems != null)
            {
                items.AddRange(e.InvalidatedItems);
            }

            // Added and invalidated items are filtered together by type and range. The resulting
            // ids decide what is added, updated or removed.
            IEnumerable<IMapObject> mapObjectsToFilter = FilterMapObjects(items);
            var mapObjectsThatCanBeShown = new HashSet<Guid>(mapObjectsToFilter.Select(mo => mo.GuidValue));

            if (e.AddedItems != null)
            {
                var itemsToAdd = e.AddedItems.Where(item => mapObjectsThatCanBeShown.Contains(item.GuidValue));
                AddMapObjects(itemsToAdd);
            }

            //deal with the items missing in the map
            List<IMapObject> itemsToRemove = e.RemovedItems?.ToList() ?? new List<IMapObject>();
            if (e.InvalidatedItems != null)
            {
                // Invalidated items that no longer pass the filters are removed, for example an
                // object that moved outside the expanded bounds.
                itemsToRemove.AddRange(e.InvalidatedItems.Where(item => !mapObjectsThatCanBeShown.Contains(item.GuidValue)));

                //deal with the items that are invalid but exist 
                var itemsToInvalidate = e.InvalidatedItems.Where(item => mapObjectsThatCanBeShown.Contains(item.GuidValue));
                // Invalidated items that still pass are updated in place. Those without a view are
                // ignored by InvalidateMapObjects.
                InvalidateMapObjects(itemsToInvalidate);
            }

            //remove the missing items from the Map
            RemoveMapObjects(itemsToRemove);
        }

        private IEnumerable<IMapObject> FilterMapObjectsFromMapPageFilters(IEnumerable<IMapObject> mapObjectsToFilter)
        {

            // With no selected type list, objects pass unfiltered. Otherwise an object is kept
            // when its entity type name is selected.
            if (_mapPageFilter?.SelectedEntityTypes == null)
                return mapObjectsToFilter;

            var filteredItems = new List<IMapObject>();
            foreach (IMapObject item in mapObjectsToFilter)
            {
                string type = item.GetEntityTypeName();
                if (_mapPageFilter.SelectedEntityTypes.Contains(type))
                {
                    filteredItems.Add(item);
                }
            }
            return filteredItems;
        }
        /// <summary>
        /// Returns an empty list when there is no engine or the bounds cannot be queried, so
        /// everything is filtered out. Otherwise the bounds are scaled by Multiply(1.5) and the
        /// result is capped at _viewEntityMaxCount.
        /// </summary>
        private IEnumerable<IMapObject> FilterMapObjectsInRange(IEnumerable<IMapObject> mapObjectsToFilter)
        {
            if (_mapEngine != null)
            {
                IBounds bounds = ViewArea ?? DefaultViewArea;
                if (CanQueryBounds(bounds, isGeolocalised: IsGeoLocalisedMap))
                {
                    var expandedBounds = bounds.Multiply(1.5);
                    IEnumerable<IMapObject> filteredItemsInBounds = _mapService.FilterMapObjectsInBounds(
                        mapObjectsToFilter, expandedBounds, _viewEntityMaxCount);

                    // Add selected item back into the list to prevent the issue where the drawer goes back to no selection state
                    var selectedItem = _mapService.SelectedLocatableObject;

                    // The selected object is appended only when it was in the input and the bounds
                    // filter dropped it.
                    if (selectedItem != null &&
                        mapObjectsToFilter.Any(item => item.GuidValue == selectedItem.GuidValue) &&
                        !filteredItemsInBounds.Any(item => item.GuidValue == selectedItem.GuidValue))
                    {
                        // Selected item has been filtered out, added again
                        var extendFilterInBound = filteredItemsInBounds.ToList();
                        extendFilterInBound.Add(selectedItem);
                        return extendFilterInBound;
                    }
                    return filteredItemsInBounds;
                }
            }
            return new List<IMapObject>();
        }

        private IEnumerable<IMapObject> FilterMapObjects(IEnumerable<IMapObject> mapObjectsToFilter)
        {
            // The type filter runs first, so the count cap applies only to objects of allowed
            // types.
            var filteredMapObjectsActiveInFilter = FilterMapObjectsFromMapPageFilters(mapObjectsToFilter);
            var filteredItemsInBounds = FilterMapObjectsInRange(filteredMapObjectsActiveInFilter);
            return filteredItemsInBounds;
        }

        private void OnMapObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes are ignored without an engine, and no views are queued.
            if (_mapEngine == null)
                return;

            // Clear command need special handling. Don't add to deferred processing
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ClearViews();
                return;
            }

            // New and old items are queued under _deferredLock, then a single Trigger asks for the
            // view update.
            if (e.NewItems != null)
            {
                _deferredLock.Wait();
                try
                {
                    _deferredInsert.AddRange(e.NewItems.Cast<IMapObject>());
                }
                finally
                {
                    _deferredLock.Release();
                }
            }

            if (e.OldItems != null)
            {
                _deferredLock.Wait();
                try
                {
                    _deferredRemove.AddRange(e.OldItems.Cast<IMapObject>());
                }
                finally
                {
                    _deferredLock.Release();
                }
            }

            _debounceCreateViews.Trigger();
        }

        #endregion

        #region Debounce Handlers

        private readonly Debouncer _debounceCreateViews;

        /// <summary>
        /// Filled by OnMapObjectsCollectionChanged and drained by OnDebounceCreateViews, always
        /// under _deferredLock.
        /// </summary>
        private readonly List<IMapObject> _deferredInsert = new List<IMapObject>();
        private readonly List<IMapObject> _deferredRemove = new List<IMapObject>();
        private readonly SemaphoreSlim _deferredLock = new SemaphoreSlim(1, 1);

        private void OnDebounceCreateViews()
        {
            // Runs on the main thread. Removals are applied before creations, so an object removed
            // and re-added in the same batch gets a fresh view.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (_mapEngine == null)
                    return;

                // The lock spans both steps, so the queues cannot change while they are processed.
                await _deferredLock.WaitAsync();
                try
                {
                    RemoveViews(_deferredRemove);
                    _deferredRemove.Clear();
                    await CreateViews(_deferredInsert);
                    _deferredInsert.Clear();
                }
                finally
                {
                    _deferredLock.Release();
                }
            });
        }


        /// <summary>
        /// Refreshes the map objects when zooming/panning on the map.
        /// </summary>
        private async void OnDebounceMapViewChanged()
        {
            // The new token source is created before the login check, so even a logged-off run
            // cancels the previous query.
            _mapViewChangedCancellationToken?.Cancel(false);
            _mapViewChangedCancellationToken = new CancellationTokenSource();
            if (!_workspaceSecurityCenterClient.IsLoggedOn)
            {
                IsRefreshing = true;
                return;
            }

            // The context is refreshed from the engine before the picker check, so location picker
            // mode still records the current view.
            UpdateMapContext();

            if (LocationPickerMode)
            {
                IsRefreshing = false;
                return;
            }

            // A query runs when a view area exists, or for the very first query even without one.
            if (ViewArea != null || !_initialQueryDone)
            {
                IsRefreshing = true;
                CancellationToken cancellationToken = _mapViewChangedCancellationToken.Token;
                try
                {
                    bool forceQuery = !_initialQueryDone;
                    _initialQueryDone = true;

                    List<IMapObject> allMapObjects = await QueryMapObjectsAsync(cancellationToken, forceQuery);
                    var applicationsToGetUser = new List<Guid>();
                    // Objects linked to mobile apps are collected so the apps' logged users can be
                    // fetched.
                    foreach (IMapObject mapObject in allMapObjects)
                    {
                        if (mapObject.Link.HasValue)
                        {
                            if (mapObject.Type == EntityTypeId.MobileApp)
                            {
                                applicationsToGetUser.Add(mapObject.Link.GetValueOrDefault());
                            }
                        }
                    }

                    var applicationEntities = await _workspaceSecurityCenterClient.GetEntitiesAsync<MobileApplicationEntity>(applicationsToGetUser, new[] {"Id", "LoggedUser"});
                    foreach (MobileApplicationEntity application in applicationEntities)
                    {
                        // A mobile app with no logged user is dropped unless the filter shows
                        // offline users. The match is on Link against the application id. If
                        // no item matches, Remove receives null and the list is left unchanged.
                        if (application.LoggedUser == Guid.Empty && !_mapPageFilter.ShowOfflineUsers)
                        {
                            allMapObjects.Remove(allMapObjects.FirstOrDefault(item => item.Link == application.Id));
                        }
                    }

                    _initialQueryDone = true;
                    // In preview mode the map zooms on the previewed entity once, when it is among
                    // the objects, and skips displaying objects on that pass: the zoom changes the
                    // view, whose change falls through to the normal display path.
                    if (PreviewMode && !_hasZoomedOnPreviewEntity && GetEntityMapObject(allMapObjects, _previewEntity) != null)
                    {
                        // Zoom on given map object alone in preview mode
                        ZoomOnEntity(allMapObjects, _previewEntity);
                        _hasZoomedOnPreviewEntity = true;
                    }
                    else
                    {
                        // The context is read again after the awaits so the range filter uses the
                        // engine's current view area.
                        UpdateMapContext();
                        DisplayViewableMapObjects(allMapObjects, cancellationToken);
                    }
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("An exception has occurred while querying map objects", ex);
                }
                finally
                {
                    // Only the latest run clears IsRefreshing. A cancelled run leaves it to its
                    // successor.
                    if(!cancellationToken.IsCancellationRequested)
                    {
                        IsRefreshing = false;
                    }
                }
            }
        }

        private void DisplayViewableMapObjects(IReadOnlyCollection<IMapObject> mapObjectsToFilter, CancellationToken cancellationToken)
        {
            if (!_workspaceSecurityCenterClient.IsLoggedOn)
                return;

            // An empty result clears every object, and the resulting Reset drops all views. This
            // return also skips the targeted-id step, so a pending target is kept.
            if (!mapObjectsToFilter.Any())
            {
                ClearMapObjects();
                return;
            }

            if (!cancellationToken.IsCancellationRequested)
            {
                // Only the range filter is applied here.
                IEnumerable<IMapObject> mapObjectsToShow = FilterMapObjectsInRange(mapObjectsToFilter);
                var mapObjectsThatCanBeShown = new HashSet<Guid>(mapObjectsToShow.Select(mo => mo.GuidValue));

                // Shown objects missing from the new set are removed after the new ones are added.
                // Cancellation is checked again before the collection changes.
                var clearedObjects = MapObjects.Where(item => !mapObjectsThatCanBeShown.Contains(item.GuidValue)).ToList();
                if (!cancellationToken.IsCancellationRequested)
                {
                    AddMapObjects(mapObjectsToShow);
                    RemoveMapObjects(clearedObjects);
                }
            }

            // The targeted id is an entity's, found on the object that links to it. It is consumed
            // once whether or not the object was found. A target that is not in this batch of
            // results is therefore dropped, not retried.
            if (_targetedId != Guid.Empty)
            {
                IMapObject mapObjectToSelect = GetEntityMapObject(MapObjects, _targetedId);
                // The target is selected only if it is not already the selected object, on the
                // main thread, with failures traced.
                if (mapObjectToSelect != null && _mapService != null && (_mapService.SelectedLocatableObject != mapObjectToSelect))
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        _mapService?.SelectAsync(mapObjectToSelect)
                            ?.OnException(exception =>
                            {
                                Xamarin.Forms.Application.Current.Trace("Error", "Unable to select map object", exception);
                            })?.FireAndForget());
                }
                _targetedId = Guid.Empty;
            }
        }

        /// <inheritdoc />
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Does nothing while logged off.
            if (_workspaceSecurityCenterClient.IsLoggedOn)
            {
                IBounds initialViewArea = null;
                // Forward navigation clears any earlier preview and picker state. Navigating back
                // keeps it.
                if (!parameters.IsNavigatingBack)
                {
                    _previewEntity = Guid.Empty;
                    LocationPickerMode = false;
                }
                if (parameters is Lantedor.Mobile.Interfaces.Pages.Map.Parameters mapParameters)
                {
                    initialViewArea = mapParameters.ViewArea;
                    _previewEntity = mapParameters.ZoomedEntity;
                    _taskCompletion = mapParameters.TaskCompletion;
                    LocationPickerMode = mapParameters.LocationPickerMode;
                    // Preview mode follows from a previewed entity, an explicit area or picker
                    // mode. Parameters of another type leave PreviewMode as it was.
                    PreviewMode = (_previewEntity != Guid.Empty || initialViewArea != null) || LocationPickerMode;
                }

                await _isLoadedSemaphore.WaitAsync();
                try
                {
                    // The first load builds the filter and loads the last or default map. A
                    // previewed entity becomes the selection target.
                    if (!_isLoaded)
                    {
                        _isLoaded = true;
                        InitialiseMapFilter();
                        await InitializeMapEntities(Guid.Empty, initialViewArea);

                        if (_previewEntity != Guid.Empty)
                        {
                            // In preview mode we want to automatically select the entity.
                            // Setting this value is an imperfect way to do the selection when the data comes back
                            _targetedId = _previewEntity;
                        }
                    }
                    else
                    {
                        // When returning, the map service gets this engine back unless the drawer
                        // is shown and its context asks to stay open on back.
                        var stayOpenOnBack = parameters.IsNavigatingBack && (Drawer?.DrawerContext?.StayOpenOnBack ?? false) &&
                                             (Drawer?.IsShown ?? false);

                        if (!stayOpenOnBack)
                        {
                            if (_mapService is IMapControlOwner mapControlOwner && _mapEngine != null)
                            {
                                mapControlOwner.SetMapControl(_mapEngine);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("There was an error trying to initialize the map in OnNavigatedTo", ex);
                }
                finally
                {
                    _isLoadedSemaphore.Release();
                }

                // On Android, forward navigation restores the geolocation mode after loading.
                if (_isPlatformAndroid && !parameters.IsNavigatingBack)
                {
                    // Activate GPS position
                    RestoreGeolocationMode();
                }
            }
        }

        #endregion

        #region Selection methods

        private void OnDrawerChanged()
        {
            SubscribeDrawer();
        }

        /// <summary>
        /// Unselects on the engine, then clears the service selection. An unselect failure is
        /// traced and the selection is still cleared.
        /// </summary>
        private async void OnDrawerHidden(object sender, DrawerHiddenEventArgs args)
        {
            try
            {
                if (_mapEngine != null)
                    await _mapEngine.Unselect(_mapService?.SelectedLocatableObject);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("Exception while hiding drawer", e);
            }

            if (_mapService != null)
                await _mapService.SelectAsync(null);
        }

        private void OnDrawerShown(object sender, EventArgs e)
        {
            // Skips when nothing is selected, when either coordinate is 0, or when the drawer is
            // not visible.
            var locatable = _mapService.SelectedLocatableObject;
            if (locatable == null)
                return;

            if (locatable.Latitude == 0 || locatable.Longitude == 0)
                return;

            if (!_drawer.IsVisible)
                return;

            // The drawer height over the map height, for example 300 / 900 = 0.333, tells the
            // engine how to center the selected object.
            double ratio = _drawer.Height / MapEngine.MapHeight;

            Device.BeginInvokeOnMainThread(() => MapEngine.CenterMapObjectView(locatable, ratio));
        }

        private void OnSelectionTargetRequested(object sender, Guid selectionTarget)
        {
            // The target waits for the next DisplayViewableMapObjects. HasSelectedItem is set at
            // once.
            _targetedId = selectionTarget;
            HasSelectedItem = true;
        }

        private void OnSelectedEntityChanged(object sender, IMapObject locatable)
        {
            // Clearing the selection resets the drawer.
            HasSelectedItem = locatable != null;

            if (!HasSelectedItem)
            {
                _drawer.ResetRequested();
            }
            else
            {
                // A selection turns geolocation off on the engine.
                if (_mapEngine != null)
                    _mapEngine.GeolocationMode = GeolocationMode.Disabled;

                if (PreviewMode)
                {
                    // In preview mode no drawer is show
                    return;
                }

                // Reselecting the object the drawer already shows does nothing.
                if (_drawer.IsShown && locatable == _lastSelectedLocatable)
                {
                    return;
                }

                if (locatable != null)
                {
                    OpenDrawer(locatable);
                    ZoomOnMapObject(locatable);
                }
                else
                {
                    CloseDrawer();
                }
            }
        }

        private void OpenDrawer(IMapObject locatable)
        {
            var mapObjects = new List<object>();

            if (locatable != null)
            {
                // Only entity, datum, incident and mission incident objects open the drawer. Any
                // other kind leaves the list empty, and nothing is requested.
                switch (locatable)
                {
                    case IEntityMapObject entity:
                        mapObjects.Add(entity);
                        break;
                    case IDatumMapObject datum:
                        mapObjects.Add(datum);
                        break;
                    case IIncidentMapObject incidentMapObject:
                        mapObjects.Add(incidentMapObject);
                        break;
                    case IMcIncidentMapObject mcIncidentIncidentMapObject:
                        mapObjects.Add(mcIncidentIncidentMapObject);
                        break;
                }
            }

            if (mapObjects.Any())
            {
                var setRequestedTask = _drawer.SetRequestedAsync(mapObjects, new Guid(Lantedor.Mobile.Interfaces.Pages.Map.Id));
                setRequestedTask.OnException(exception =>
                {
                    Xamarin.Forms.Application.Current.Trace("Unable to show the map's drawer", exception);
                });
                // The object is recorded only when the drawer reports that it accepted the
                // request.
                setRequestedTask.ContinueWith(completedTask =>
                {
                    if (completedTask.Result)
                    {
                        _lastSelectedLocatable = locatable;
                    }
                });
                setRequestedTask.FireAndForget();
            }
        }

        /// <summary>
        /// Requesting an empty list closes the drawer. The call is not awaited.
        /// </summary>
        private void CloseDrawer() => _drawer?.SetRequestedAsync(new List<object>()).FireAndForget();

        private async void OnExposeItemsRequested(object sender, List<IMapObject> mapObjects)
        {
            var selectableItems = new List<IMapObject>();
            var applicationsToGetUser = new List<Guid>();

            // Objects without a Link are ignored. Linked objects that are not mobile apps are
            // offered directly, and mobile apps are resolved to users first.
            foreach (IMapObject mapObject in mapObjects)
            {
                if (mapObject.Link.HasValue)
                {
                    if (mapObject.Type != EntityTypeId.MobileApp)
                    {
                        selectableItems.Add(mapObject);
                    }
                    else
                    {
                        applicationsToGetUser.Add(mapObject.Link.GetValueOrDefault());
                    }
                }
            }

            var userApplications = new Dictionary<Guid, Guid>();
            var extraSelectableItems = new List<Guid>();
            if (applicationsToGetUser.Count > 0)
            {
                try
                {
                    var applicationEntities = await _workspaceSecurityCenterClient.GetEntitiesAsync<MobileApplicationEntity>(applicationsToGetUser, new[] {"Id", "Name", "LastLoggedUser"});
                    foreach (MobileApplicationEntity application in applicationEntities)
                    {
                        // An app with a last logged user is offered as that user, with only the
                        // first app kept per user. An app with no user is offered by its own id.
                        if (application.LastLoggedUser != Guid.Empty)
                        {
                            if (!userApplications.ContainsKey(application.LastLoggedUser))
                            {
                                userApplications.Add(application.LastLoggedUser, application.Id);
                                extraSelectableItems.Add(application.LastLoggedUser);
                            }
                        }
                        else
                        {
                            extraSelectableItems.Add(application.Id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed lookup is traced, and the page still opens with the non-app items.
                    Xamarin.Forms.Application.Current.Trace("Unable to expose map items", ex);
                }
            }

            try
            {
                var displayParameters = new
                    Lantedor.Mobile.Interfaces.Pages.EntitySelection.Parameters
                    {
                        MultiselectCommandName = ResourcesProvider.GetString("STR_SHOW"),
                        ElementSelectionHandler = new MapSelectionPageDelegate(selectableItems, extraSelectableItems,
                            null, _cameraPresenterService.CameraHolderTypes.ToList())
                        {
                            MultiSelectionHandler = ShowCameras
                        }
                    };
                var entityResults = await NavigationService.NavigateAsyncWithResult<List<object>>(
                    Lantedor.Mobile.Interfaces.Pages.EntitySelection.Id, displayParameters);

                var selectedItems = entityResults.Result?.ToList();

                if (selectedItems != null && selectedItems.Count > 0)
                {
                    // The first selected item's id comes from IEntity or IIncidentItem. A user id
                    // maps back to its app: app P with user U offers U, and picking U selects the
                    // object whose Link is P.
                    Guid selectedId = (selectedItems[0] as IEntity)?.Id ?? (selectedItems[0] as IIncidentItem)?.Id ?? Guid.Empty;
                    if (userApplications.ContainsKey(selectedId))
                    {
                        selectedId = userApplications[selectedId];
                    }

                    IMapObject mapObjectSelected = mapObjects.FirstOrDefault(item => item.Link == selectedId);

                    if (mapObjectSelected != null)
                    {
                        await _mapService.SelectAsync(mapObjectSelected);
                    }
                }
                else
                {
                    // Closing the page with nothing selected unselects on the engine.
                    if (_mapEngine != null) await _mapEngine.Unselect(null);
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to select entity in map", ex);
            }
        }
        #endregion

        #region Diagnostics

        private void OnDiagnosticServiceSnapshotRequested(object sender, List<string> snapshotList)
        {
            // Only the active page adds a snapshot. It waits synchronously for the engine's
            // snapshot and skips empty ones.
            if ((NavigationService as IPageNavigationAware)?.GetActivePage() == this)
            {
                var snapshotTask = _mapEngine?.TakeSnapshot();
                if (snapshotTask != null)
                {
                    var snapshot = snapshotTask.Result;
                    if (!string.IsNullOrEmpty(snapshot))
                    {
                        snapshotList.Add(snapshot);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Removes subscriptions from mapService and other events from outside
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    // The collection is detached first so teardown does not queue view work.
                    UnsubscribeMapObjects();

                    IsMapLoaded = false;
                    UnsubscribeMapEngine();

                    // A preview page does not release the map control from the map service.
                    if (!PreviewMode && _mapService is IMapControlOwner mapControlOwner)
                    {
                        mapControlOwner.SetMapControl(null);
                    }

                    UnsubscribeDiagnosticService();
                    UnsubscribeMapService();
                    UnsubscribeEvents();

                    // Providers are detached and cleared without waiting. base.Destroy runs in the
                    // finally even if a step above throws.
                    UnhookMapObjectProvidersAsync().FireAndForget();
                    UnsubscribeDrawer();
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
    }
}
