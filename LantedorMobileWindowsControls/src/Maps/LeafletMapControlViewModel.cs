/*
 * Drives a Leaflet map inside a web view through an ILeafletMapJSHandler: it loads a map entity
 * and its map provider from the server, builds the map options and pushes map objects to the
 * JavaScript side. SetMapId calls BeginLoadMap, which cancels any load still running and starts
 * LoadMapAsync on a background task. LoadMapAsync builds the provider list, fetches the map,
 * validates its provider, loads options and provider, sends any queued objects and ends in
 * InitView, which marks the map loaded and moves the view. Objects added before the map is loaded
 * wait in a queue, and view Updated events and JS marker-added events are gathered under locks and
 * flushed in batches through two debouncers. SetHandler must be called first, because LoadMapAsync
 * and UpdateViews return early while no JS handler is attached.
 */
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Custom;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Esri;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Google;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Image;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.WMS;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    public class LeafletMapControlViewModel : MapEngineViewModel, Interfaces.ILeafletMapEngine
    {
        #region Constants

        /// <summary>
        /// Fixed id for the search pin, so ClearSearchPin can remove it with the same id that
        /// SetSearchPin used.
        /// </summary>
        private const string SearchPinId = "pin";

        #endregion SearchPinId

        #region Fields

        /// <summary>
        /// Raw JS bridge set by SetHandler. While it is null, loading and adding views do nothing,
        /// and Destroy sets it back to null.
        /// </summary>
        private IJSHandler _jsHandler;
        private readonly ILoginHistory _loginHistory;
        private readonly IMapService _mapService;
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IToastMessageService _toastMessageService;
        private readonly IPermissionsService _permissionsService;
        private readonly IGeolocationService _geolocationService;
        /// <summary>
        /// Map entity from the last successful fetch. InitView reads its GeoLocalized flag to
        /// decide whether to show the user's position.
        /// </summary>
        private IMapEntity _currentMap;
        private IMapProviderInfo _currentMapProvider;
        /// <summary>
        /// Built by the first LoadMapAsync and reused for later maps. It is rebuilt only while it
        /// is empty, and it may hold null entries for provider types that are not mapped.
        /// </summary>
        private List<IMapProviderInfo> _providersInfo = new List<IMapProviderInfo>();
        /// <summary>
        /// Created once and reused. GetLeafletMapOptions resets the per-map fields on every call,
        /// so values from a previous provider do not carry over.
        /// </summary>
        private MapOptions _leafletMapOptions;
        /// <summary>
        /// False while a load is in progress. It becomes true in InitView, or when provider
        /// validation fails. It decides whether object data goes straight to JS or into
        /// _mapObjectsToAddOnLoad, and whether JS view changes are accepted.
        /// </summary>
        private bool _isMapLoaded;
        private Guid _providerId;
        /// <summary>
        /// Provider id that marks a map with no provider. LoadMapAsync loads nothing for such a
        /// map.
        /// </summary>
        private readonly Guid _emptyProvider = Guids.DefaultMapId;
        /// <summary>
        /// Source for the load that is currently running. BeginLoadMap cancels it before each new
        /// load starts.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Every view currently subscribed to Updated. Cluster clicks and prefetching look up map
        /// objects here, and Clear and Remove unsubscribe from it.
        /// </summary>
        private readonly HashSet<IMapObjectView> _allMapObjectViews = new HashSet<IMapObjectView>();
        /// <summary>
        /// Views that raised Updated since the last flush. All access is under a lock on this list.
        /// </summary>
        private readonly List<IMapObjectView> _viewInvalidates = new List<IMapObjectView>();
        private readonly Debouncer _invalidatesDebouncer;
        /// <summary>
        /// Entity ids that JS reported as added markers and that are waiting for a prefetch. All
        /// access is under a lock on this list.
        /// </summary>
        private readonly List<Guid> _markersAdded = new List<Guid>();
        private readonly Debouncer _prefetchEntitiesDebouncer;
        /// <summary>
        /// Object data received by UpdateViews while the map was not loaded. LoadMapAsync sends it
        /// once the provider and the object types are registered.
        /// </summary>
        private readonly List<MapObjectData> _mapObjectsToAddOnLoad = new List<MapObjectData>();
        private Thickness _padding;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Default values, replaced in the constructor by LoadClusterSettings when the client's
        /// advanced settings hold integer values for these keys.
        /// </summary>
        public int MinClusterSize { get; private set; } = 3;
        public int MaxItemsUnderClusterToExplode { get; private set; } = 100;

        public ILeafletMapJSHandler LeafletMapJSHandler { get; private set; }

        /// <summary>
        /// The bottom inset is read only the first time GetLeafletMapOptions builds the options, so
        /// later changes do not move the attribution margin.
        /// </summary>
        public Thickness Padding
        {
            get => _padding;
            set => SetProperty(ref _padding, value);
        }

        /// <summary>
        /// Entity types that this engine renders. Each instance gets its own set.
        /// </summary>
        public sealed override ISet<Guid> SupportedMapObjectTypes { get; } =
            new HashSet<Guid>
            {
                EntityTypeId.Camera, //necessary to play videos
                EntityTypeId.Sequence,
                EntityTypeId.Alarm,
                EntityTypeId.Area,
                EntityTypeId.Door,
                EntityTypeId.Macro,
                EntityTypeId.TilePlugin,
                EntityTypeId.TileLayout,
                EntityTypeId.MobileUser,
                EntityTypeId.Rectangle,
                EntityTypeId.Polygon,
                EntityTypeId.Ellipse,
                EntityTypeId.Text
            };

        /// <summary>
        /// Set by MoveToRegion and by OnViewChanged. CenterMapObjectView uses it as the fallback
        /// bounds.
        /// </summary>
        public override IBounds ViewArea { get; set; }

        /// <summary>
        /// Copied from the map entity in LoadMapAsync. It chooses geographic or image bounds in
        /// CreateBounds and the centering behaviour in CenterMapObjectView and MoveToRegion.
        /// </summary>
        public bool GeoLocalised { get; set; }


        /// <summary>
        /// Returns a new list on each call. Only NoTracking and Tracking are listed, so
        /// SupportsGeolocationMode is false for any other mode.
        /// </summary>
        public IList<GeolocationMode> SupportedGeolocationMode => new List<GeolocationMode>
        {
            GeolocationMode.NoTracking,
            GeolocationMode.Tracking
        };
        #endregion Properties

        #region Events

        public event EventHandler<EntitySelectedEventArg> ItemSelected;
        public event EventHandler MapUserInteractionDisabledGeolocation;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Subscribes to client, map service and JS handler events. Destroy removes each of these
        /// subscriptions, so any subscription added here needs a matching removal there. Cluster
        /// settings are read once, at construction.
        /// </summary>
        public LeafletMapControlViewModel(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, ILoginHistory loginHistory, IMapService mapService, IToastMessageService toastMessageService, IPermissionsService permissionsService, ILeafletMapJSHandler leafletMapJsHandler, IGeolocationService geolocationService, IAlarmService alarmService, Mobile.Core.Events.IEventAggregator eventAggregator, IPersistentSettingsService persistentSettingsService) : base(mapService, alarmService, eventAggregator, persistentSettingsService, geolocationService, permissionsService)
        {
            LeafletMapJSHandler = leafletMapJsHandler;
            _permissionsService = permissionsService;
            _geolocationService = geolocationService;
            _mapService = mapService;
            _client = workspaceSecurityCenterClient;
            _loginHistory = loginHistory;
            // Starts on the empty provider until a map entity is loaded.
            _providerId = _emptyProvider;
            _toastMessageService = toastMessageService;
            // Each debouncer flushes one queue: updated views go to OnPerformInvalidates, and
            // added markers go to OnPrefetchAddedEntities.
            _invalidatesDebouncer = new Debouncer(true, OnPerformInvalidates);
            _prefetchEntitiesDebouncer = new Debouncer(true, OnPrefetchAddedEntities);

            _client.TokenApplied += OnTokenApplied;
            _mapService.SelectedLocatableObjectChanged += OnSelectedLocatableObjectChanged;

            LeafletMapJSHandler.MapObjectViewSelected += OnMapObjectViewSelected;
            LeafletMapJSHandler.GeolocationTrackingChanged += OnGeolocationTrackingChanged;
            LeafletMapJSHandler.MarkerAdded += OnMarkerAdded;
            LeafletMapJSHandler.ViewChanged += OnViewChanged;
            LeafletMapJSHandler.ClusterClicked += OnClusterClicked;

            LoadClusterSettings();

        }
        #endregion Constructors

        #region Methods

        #region IMapEngine Members

        public override void SetMapId(Guid mapId)
        {
            base.SetMapId(mapId);
            // Changing the map id restarts the load, which cancels any load that is still in
            // progress.
            OnMapIdChanged();
        }

        public override void Add(IEnumerable<IMapObjectView> views)
        {
            base.Add(views);

            // Sends the new views' data to JS, or queues it if the map is not loaded yet, and
            // subscribes to their updates.
            UpdateViews(views, true);
        }

        public void AddRoute(IList<GeoCoordinate> points)
        {
        }

        public override void CenterMapObjectView(IMapObject locatable, double bottomPaddingRatio = 0)
        {
            // Only the width and height of these bounds are used, centered on the object. The last
            // tapped search result's bounds win over the current view area.
            IBounds bounds = _mapService.LastSearchResultTappedBounds ?? ViewArea;
            GeoCoordinate coordinate = new GeoCoordinate(locatable.Latitude, locatable.Longitude);

            // Bottom-right padding in map units. For example, MapHeight 800 with a ratio of 0.25
            // gives [0, 200], so the object is centered in the upper 600.
            double[] padding = new[] {0, MapHeight * bottomPaddingRatio};

            // A map that is not geolocalised is centered at zoom level 3 instead of being fitted
            // to bounds.
            if (!GeoLocalised)
            {
                LeafletMapJSHandler.SetView(coordinate, 3,
                    new SetViewOptions
                    {
                        PaddingBottomRight = padding
                    });
            }
            else
            {
                IBounds leafletBounds = CreateBounds(coordinate, bounds.Width, bounds.Height);
                LeafletMapJSHandler.FitBounds(leafletBounds,
                    new FitBoundsOptions
                    {
                        PaddingBottomRight = padding
                    });
            }
        }

        /// <summary>
        ///     Creates a leaflet bounds instance
        /// </summary>
        public IBounds CreateBounds(GeoCoordinate geoCoordinate, double width, double height)
        {
            // Matches the coordinate system of the loaded map: geographic bounds for geolocalised
            // maps, image-coordinate bounds otherwise.
            if (GeoLocalised) return new GeoBounds(geoCoordinate, width, height);

            return new ImageBounds(geoCoordinate, width, height);
        }

        public IBounds CreateBounds(GeoCoordinate topLeftCoordinate, GeoCoordinate bottomRightCoordinate)
        {
            // Same choice as the other overload. OnViewChanged uses this form for the corners that
            // JS reports.
            if (GeoLocalised) return new GeoBounds(topLeftCoordinate, bottomRightCoordinate);

            return new ImageBounds(topLeftCoordinate, bottomRightCoordinate);
        }

        /// <summary>
        ///     Clear all of the markers.
        /// </summary>
        public override void Clear()
        {
            // Does nothing when no JS handler is attached. Otherwise each view is unsubscribed, so
            // later Updated events stop queueing invalidations.
            if (_jsHandler != null)
            {
                LeafletMapJSHandler.ClearAllItems();
                _allMapObjectViews.ForEach(v => v.Updated -= OnMapObjectViewUpdated);
                _allMapObjectViews.Clear();
            }
        }


        /// <summary>
        ///     Clear the selection of a map object
        /// </summary>
        public void ClearSelection()
        {
            // The selection task is started and not awaited.
            _mapService?.SelectAsync(null);
        }

        public override void MoveToRegion(IBounds bounds, bool animated)
        {
            if (bounds == null) return; // This can happen if we load an empty map

            // The view area is stored and ViewChanged is raised before the JS map moves, so
            // listeners see the requested bounds, not the final ones.
            ViewArea = bounds;
            RaiseViewChanged();

            // A center exactly at 0,0 does not fit the given bounds. An image provider on a
            // geolocalised map centers at level 1, and any other provider is fitted to its own
            // bounds at MaxZoom.
            if (ViewArea.Center.Equals(GeoCoordinate.NullIsland))
            {
                //Special case when the map is centered at 0,0
                if (_currentMapProvider is ImageMapProviderInfo && GeoLocalised)
                {
                    LeafletMapJSHandler.CenterView(1);
                }
                else
                {
                    LeafletMapJSHandler.FitBounds(_currentMapProvider?.GetBounds(MaxZoom));
                }
            }
            else
            {
                LeafletMapJSHandler.FitBounds(bounds);
            }
        }

        public override void SetView(GeoCoordinate coordinate, int? zoomLevel = null)
        {
            LeafletMapJSHandler.SetView(coordinate, zoomLevel); ;
        }

        public void PanBy(double x, double y)
        {
            LeafletMapJSHandler.PanBy(x, y);
        }

        public override void Remove(IEnumerable<IMapObjectView> views)
        {
            if (LeafletMapJSHandler != null && views?.Count() > 0)
            {
                // The sequence is enumerated three times (Count, Select, ForEach), so a lazily
                // built sequence is evaluated again on each pass.
                LeafletMapJSHandler.RemoveItems(views.Select(v => v.MapObject.GuidValue));
                views.ForEach(v =>
                {
                    v.Updated -= OnMapObjectViewUpdated;
                    _allMapObjectViews.Remove(v);
                });
            }
        }

        /// <summary>
        ///     Selects/Deselects an item on the map.
        /// </summary>
        /// <param name="item">The map item to select/deselect.</param>
        public Task Select(IMapObject item)
        {
            // Completes at once without awaiting the selection. The JS highlight follows through
            // OnSelectedLocatableObjectChanged.
            _mapService?.SelectAsync(item);
            return Task.CompletedTask;
        }

        #endregion IMapEngine Members
        #region IMapEngine Members

        /// <summary>
        /// Set the search pin at a given location with a title.
        /// </summary>
        /// <param name="pin">SearchPin info.</param>
        public override void SetSearchPin(SearchPinInfo pin)
        {
            //Clear search pin
            ClearSearchPin();

            //Add the search pin
            var iconType = Device.RuntimePlatform.Equals("iOS") ? "ios_pin" : "google_pin";
            // The pin is not tracked in _allMapObjectViews. Because SetSearchPin always clears
            // first, at most one pin added this way exists at a time.
            LeafletMapJSHandler.AddMapObjectToMap(new EntityMapObjectDataIconClass()
            {
                Id = SearchPinId,
                Type = iconType,
                Name = pin.Title,
                Latitude = pin.Location.Latitude,
                Longitude = pin.Location.Longitude
            });
        }

        /// <summary>
        /// Clear search pin if active.
        /// </summary>
        public override void ClearSearchPin()
        {
            LeafletMapJSHandler.RemoveItem(SearchPinId);
        }

        public override void SetGeolocationMode(GeolocationMode userTrackingMode)
        {
            // Runs on a thread-pool task so the permission check can be awaited, and the caller
            // returns at once. Only a Denied status blocks tracking, and any mode other than
            // NoTracking turns it on.
            Task.Run(async () =>
            {
                if (await _permissionsService.Permission(Permission.Location).CheckStatusAsync() == PermissionStatus.Denied)
                {
                    Console.WriteLine("Error: can't set tracking since Location permission is not granted or geolocation is not enabled on this device");
                    return;
                }

                LeafletMapJSHandler.SetGeolocationTrackingEnabled(userTrackingMode != GeolocationMode.NoTracking);
            });
        }

        public override bool SupportsGeolocationMode(GeolocationMode geolocationMode)
        {
            return SupportedGeolocationMode.Contains(geolocationMode);
        }

        public override Task<string> TakeSnapshot()
        {
            // Snapshots always complete with an empty string.
            return Task.FromResult(string.Empty);
        }

        public override Task Unselect(IMapObject item)
        {
            // The item argument is not used: both the service selection and the JS highlight are
            // cleared.
            _mapService?.SelectAsync(null);
            LeafletMapJSHandler.ClearSelection();
            return Task.CompletedTask;
        }

        public void Update(IEnumerable<IMapObjectView> views)
        {
            // Sends the views as add-or-update. The debounced flush in OnPerformInvalidates calls
            // this too.
            UpdateViews(views, false);
        }

        public override void Zoom(bool zoomingIn)
        {
            if (zoomingIn)
            {
                LeafletMapJSHandler.ZoomIn();
            }
            else
            {
                LeafletMapJSHandler.ZoomOut();
            }
        }

        #endregion
        private MapOptions GetLeafletMapOptions(IMapEntity mapEntity,
            IMapProviderInfo mapProviderInfo, IMapProviderOptions mapProviderOptions)
        {
            // Defaults are built only once: cluster radius 100, no zoom on cluster click, and an
            // attribution margin when a bottom padding is already set.
            if (_leafletMapOptions == null)
            {
                _leafletMapOptions = MapOptions.CreateDefault();
                _leafletMapOptions.Clustering.MaxClusterRadius = 100;
                _leafletMapOptions.Clustering.ZoomToBoundsOnClick = false;

                if (Padding.Bottom > 0)
                {
                    _leafletMapOptions.AttributionMargin = new AttributionMargin(0, 0, 0, Padding.Bottom);
                }
            }

            // These per-map fields are reset on every call. Without the reset, a CRS or max bounds
            // from the previous provider would stay active for the next map.
            _leafletMapOptions.BounceAtZoomLimits = false;
            _leafletMapOptions.MinZoom = 1;
            _leafletMapOptions.MaxZoom = mapEntity.MaxZoom;
            _leafletMapOptions.Crs = null;
            _leafletMapOptions.GeoReferencedImageCRS = null;
            _leafletMapOptions.MaxBounds = null;

            // Passed by ref, so the provider may change the options or replace the instance held
            // in the field.
            mapProviderInfo.ApplyProviderSpecificMapOptions(ref _leafletMapOptions, ref mapProviderOptions);

            return _leafletMapOptions;
        }

        /// <summary>
        /// Must run before LoadMapAsync can do any work. The handler is also passed to the JS
        /// wrapper, which uses it for its calls.
        /// </summary>
        public void SetHandler(IJSHandler handler)
        {
            _jsHandler = handler;
            LeafletMapJSHandler.SetJSHandler(handler);
        }

        private void UpdateViews(IEnumerable<IMapObjectView> views, bool addViews)
        {
            // Each view is converted by MapObjectDataFactory. The Select is lazy, so the
            // conversion happens when the data is sent or queued.
            if (_jsHandler != null && views != null && views.Any())
            {
                IEnumerable<MapObjectData> mapObjectDatas =
                    views.Select(MapObjectDataFactory.CreateMapObjectData);

                if (_isMapLoaded)
                {
                    LeafletMapJSHandler.AddOrUpdateMapObjects(mapObjectDatas);
                }
                else
                {
                    _mapObjectsToAddOnLoad.AddRange(mapObjectDatas);
                }

                // The set check subscribes each view only once. For example, adding the same view
                // twice sends its data twice but handles its Updated event once.
                views.ForEach(view =>
                {
                    if (!_allMapObjectViews.Contains(view))
                    {
                        _allMapObjectViews.Add(view);
                        view.Updated += OnMapObjectViewUpdated;
                    }
                });
            }
        }

        private bool ValidateMapProvider(IMapProviderInfo mapProviderInfo)
        {
            // Null is always rejected. An invalid provider is rejected unless its type is Image,
            // which is accepted even when IsValid is false.
            bool mapProviderIsIncorrectOrMissing = mapProviderInfo == null || (!mapProviderInfo.IsValid && mapProviderInfo.ProviderTypeId != Mobile.Interfaces.Maps.MapProviders.Image);

            return !mapProviderIsIncorrectOrMissing;
        }

        /// <summary>
        /// When we load the map, the view needs to be initiated
        /// </summary>
        private void InitView()
        {
            // Set before anything else, so from here on UpdateViews sends straight to JS and
            // OnViewChanged accepts JS view reports.
            _isMapLoaded = true;

            if (LeafletMapJSHandler == null) return;

            OnLoaded();

            Task.Run(async () =>
            {
                // Skipped when location permission is denied or the current map is not
                // geolocalised. When no map entity is known, the position is still shown.
                if (await _permissionsService.Permission(Permission.Location).CheckStatusAsync() == PermissionStatus.Denied || _currentMap != null && !_currentMap.GeoLocalized)
                    return;

                var location = await _geolocationService.GetPositionAsync();

                if (location != null)
                {
                    LeafletMapJSHandler.SetGeolocationEnabled(true);
                    LeafletMapJSHandler.UpdateGeolocationMarkerPosition(location.Latitude, location.Longitude, location.Heading, false);
                }
            });

            // Reapplies the last view area to the new map. A null area returns early in
            // MoveToRegion.
            MoveToRegion(ViewArea, false);
        }

        private void LoadClusterSettings()
        {
            var clusterSettings = _client.AdvancedSettings;

            if (clusterSettings != null)
            {
                // A key that is missing or not an integer keeps the default value.
                if (clusterSettings.TryGetValue<int>("MinClusterSize", out int minClusterSize))
                {
                    MinClusterSize = minClusterSize;
                }

                if (clusterSettings.TryGetValue<int>("MaxItemsUnderClusterToExplode", out int maxItemsUnderClusterToExplode))
                {
                    MaxItemsUnderClusterToExplode = maxItemsUnderClusterToExplode;
                }
            }
        }

        private async Task<List<IMapProviderInfo>> CreateMapProvidersInfoAsync()
        {
            // The image provider is always the first entry. Server providers are appended after
            // it, in server order.
            List<IMapProviderInfo> providersInfo = new List<IMapProviderInfo>()
                                                    {
                                                        new ImageMapProviderInfo(Guid.Empty, _client, _loginHistory)
                                                    };

            ISystemConfigurationEntity systemConfig = await _client.GetEntityAsync<ISystemConfigurationEntity>(Guids.SystemConfiguration, nameof(ISystemConfigurationEntity.MappingType));

            if (systemConfig != null)
            {
                var providers = await systemConfig.GetMapProvidersAsync();

                if (providers != null)
                {
                    providersInfo.AddRange(
                        providers.Select(p =>
                        {
                            // Types that no branch matches, including the WMS and PlanManager
                            // types on older REST versions, stay null. This is why the lookup in
                            // LoadMapAsync uses p?.
                            MapProviderInfo tempProviderInfo = null;

                            if (p.Type.Equals(Mobile.Interfaces.Maps.MapProviders.ArcGIS))
                            {
                                tempProviderInfo = new EsriMapProviderInfo(p.Type);
                            }
                            else if (p.Type.Equals(Mobile.Interfaces.Maps.MapProviders.Google) || p.Type.Equals(Mobile.Interfaces.Maps.MapProviders.GoogleTerrain))
                            {
                                tempProviderInfo = new GoogleMapProviderInfo(p.Type, p.LicenseKey);
                            }
                            else if (p.Type.Equals(Mobile.Interfaces.Maps.MapProviders.Bing) || p.Type.Equals(Mobile.Interfaces.Maps.MapProviders.BingHybrid) ||
                                p.Type.Equals(Mobile.Interfaces.Maps.MapProviders.BingSatellite))
                            {
                                tempProviderInfo = new BingProviderInfo(p.Type, p.LicenseKey);
                            }
                            else if (_client.RestVersion >= new Version(2, 2, 1, 0))
                            {
                                //For now we don't support the WMS provider if the RestVersion is <= 2.2
                                if (p.MappingType == "Wms")
                                {
                                    tempProviderInfo = new WMSMapProviderInfo(p.Type, p.UrlAddress, p.MapServers);
                                }
                                else if (p.MappingType == "PlanManager")
                                {
                                    tempProviderInfo = new CustomMapProviderInfo(p.Type, p.UrlAddress);
                                }
                            }

                            return tempProviderInfo;
                        }));
                }
            }

            return providersInfo;
        }

        #endregion Methods

        #region Events handlers

        private void OnMapIdChanged()
        {
            BeginLoadMap();
        }

        public void BeginLoadMap()
        {
            // The previous load sees the cancellation at its next token check and stops before
            // loading anything into JS.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = _cancellationTokenSource.Token;
            // The load runs on the thread pool, so JS handler calls made during the load come from
            // a background thread.
            Task.Run(() => LoadMapAsync(token));
        }

        public async Task LoadMapAsync(CancellationToken token = default)
        {
            if (_isMapLoaded)
            {
                // Only a map that was fully loaded (or failed validation) is cleared. The flag
                // then drops to false, so views added during the load are queued.
                LeafletMapJSHandler.ClearMap();
            }

            _isMapLoaded = false;

            // Without a handler the flag stays false, so added objects keep queueing until a later
            // load.
            if (_jsHandler == null)
                return;

            ClearSelection();


            if (!_providersInfo.Any())
                _providersInfo = await CreateMapProvidersInfoAsync();

            if (token.IsCancellationRequested)
                return;

            // Only the four properties that the load reads are requested.
            IMapEntity mapEntity = await _client.GetEntityAsync<IMapEntity>(MapId, nameof(IMapEntity.Name), nameof(IMapEntity.GeoLocalized), nameof(IMapEntity.MaxZoom), nameof(IMapEntity.ProviderId));

            if (mapEntity != null && token.IsCancellationRequested == false)
            {
                _currentMap = mapEntity;
                MaxZoom = mapEntity.MaxZoom;
                GeoLocalised = mapEntity.GeoLocalized;
                _providerId = mapEntity.ProviderId;

                // A map with the empty provider id loads nothing, and InitView is not called, so
                // _isMapLoaded stays false.
                if (!_providerId.Equals(_emptyProvider))
                {
                    IMapProviderInfo providerInfo =
                        _providersInfo.FirstOrDefault(p => p?.ProviderTypeId.Equals(_providerId) == true);

                    //Check if the provider is valid if not display message
                    if (!ValidateMapProvider(providerInfo) && _toastMessageService != null)
                    {
                        // The first line names the map. The second line gives the provider type
                        // when the provider was found, or an unknown-provider message when it was
                        // not.
                        string message =
                            string.Format(ResourcesProvider.GetString("STE_MESSAGE_ERROR_CANT_OPEN_MAP"),
                                mapEntity.Name) + Environment.NewLine +
                            (providerInfo != null
                                ? string.Format(ResourcesProvider.GetString("STE_LICENSE_INVALID_LICENSE_FOR_PROVIDER"),
                                    providerInfo.Type)
                                : ResourcesProvider.GetString("STE_MESSAGE_ERROR_UNKNOWN_MAP_PROVIDER"));

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _toastMessageService.DisplayLongToast(message);
                        });

                        // Marks the map as loaded even though nothing was loaded into JS, so
                        // UpdateViews stops queueing. InitView does not run.
                        _isMapLoaded = true;

                        return;
                    }

                    _currentMapProvider = providerInfo;

                    // When _toastMessageService is null, a failed validation falls through to
                    // here, so providerInfo may still be null and the JS load is skipped.
                    if (providerInfo != null)
                    {
                        var providerOptions = await providerInfo.GetOptionsAsync(new MapProviderParameters(mapEntity, _client.Directory));

                        if (token.IsCancellationRequested)
                            return;

                        LeafletMapJSHandler.LoadMap(GetLeafletMapOptions(mapEntity, providerInfo, providerOptions));
                        await LeafletMapJSHandler.LoadProviderAsync(providerInfo.Type, providerOptions);
                        LeafletMapJSHandler.AddMapObjectTypes(MapObjectType.DefaultMapObjectTypes);
                    }

                    // Queued objects are sent only after the object types are registered, and the
                    // queue is cleared so they are not sent again.
                    if (_mapObjectsToAddOnLoad.Count > 0)
                    {
                        LeafletMapJSHandler.AddOrUpdateMapObjects(_mapObjectsToAddOnLoad);
                        _mapObjectsToAddOnLoad.Clear();
                    }

                    //Scrolling the map must be done after loading all Items
                    InitView();
                }
            }
        }

        /// <summary>
        /// An empty id list is ignored. Otherwise the tracked map objects whose ids are in the
        /// cluster are exposed on the main thread.
        /// </summary>
        public void OnClusterClicked(object sender, IList<Guid> ids)
        {
            if (ids.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _mapService.ExposeItems(_allMapObjectViews.Select(m => m.MapObject).Where(m => ids.Contains(m.GuidValue)).ToList());
                });
            }
        }

        private void OnGeolocationTrackingChanged(object sender, bool tracking)
        {
            // Only a switch to not tracking raises the event, and it is raised with null
            // arguments.
            if (!tracking)
            {
                MapUserInteractionDisabledGeolocation?.Invoke(this, null);
            }
        }


        private void OnMapObjectViewSelected(object sender, Guid id)
        {
            ItemSelected?.Invoke(this, new EntitySelectedEventArg(id));
            _mapService?.SelectAsync(id);
        }

        private void OnMapObjectViewUpdated(object sender, EventArgs e)
        {
            if (sender is IMapObjectView view)
            {
                // Repeated updates of the same view before a flush collapse into one entry, and
                // each update restarts the debouncer.
                lock (_viewInvalidates)
                {
                    if (!_viewInvalidates.Contains(view))
                    {
                        _viewInvalidates.Add(view);
                    }

                    _invalidatesDebouncer.Trigger();
                }
            }
        }

        public void OnMarkerAdded(object sender, Guid id)
        {
            lock (_markersAdded)
            {
                // Only ids not already pending trigger the debouncer, so duplicate reports before
                // a flush are dropped.
                if (!_markersAdded.Contains(id))
                {
                    _markersAdded.Add(id);
                    _prefetchEntitiesDebouncer.Trigger();
                }
            }
        }

        private void OnPerformInvalidates()
        {
            List<IMapObjectView> viewsToInvalidate = new List<IMapObjectView>();

            // The list is copied and cleared under the lock, and Update runs outside it, so the JS
            // call does not block new updates from queueing.
            lock (_viewInvalidates)
            {
                viewsToInvalidate.AddRange(_viewInvalidates);
                _viewInvalidates.Clear();
            }

            Update(viewsToInvalidate);
        }

        private void OnPrefetchAddedEntities()
        {
            var entitiesAdded = new List<Guid>();

            lock (_markersAdded)
            {
                entitiesAdded.AddRange(_markersAdded);
                _markersAdded.Clear();
            }
            entitiesAdded.ForEach(e => Console.WriteLine(e.ToString()));
            _allMapObjectViews.ForEach(e => Console.WriteLine(e.MapObject.GuidValue.ToString()));

            // Prefetches only for tracked entity views whose ids were reported. Reported ids with
            // no tracked view are dropped, and each prefetch is started without being awaited.
            _allMapObjectViews
                 .ForEach(mapObjectView =>
                 {
                     if (entitiesAdded.Contains(mapObjectView.MapObject.GuidValue) &&
                       mapObjectView is IEntityMapObjectView entityMapObjectView)
                     {
                         entityMapObjectView.PrefetchEntity().FireAndForget();
                     }
                 });
        }

        public void OnViewChanged(object sender, (GeoCoordinate NW, GeoCoordinate SE) coordinates)
        {
            (GeoCoordinate coordNorthWest, GeoCoordinate coordSouthEast) = coordinates;

            // Bounds are built in the current coordinate system before the check, so the
            // comparison uses the same bounds type as ViewArea.
            IBounds newViewArea = CreateBounds(coordNorthWest, coordSouthEast);

            // Reports before the map is loaded, or bounds equal to the current area, are ignored,
            // so repeated JS reports do not raise ViewChanged twice.
            if (!_isMapLoaded || ViewArea?.Equals(newViewArea) == true)
                return;

            ViewArea = newViewArea;
            RaiseViewChanged();
        }


        private void OnSelectedLocatableObjectChanged(object sender, IMapObject locatable)
        {
            // A null selection does nothing here. Clearing the JS highlight goes through Unselect.
            if (locatable != null)
            {
                LeafletMapJSHandler.Select(locatable.GuidValue);
            }
        }

        private async void OnTokenApplied(object sender, UserTokenData e)
        {
            if (_isMapLoaded && _currentMapProvider is ImageMapProviderInfo imageMapProviderInfo)
            {
            }
        }
        #region Cleanup

        protected override void Destroy(bool destroying)
        {
            try
            {
                // Removes every subscription made in the constructor. Clearing _jsHandler makes
                // later UpdateViews and LoadMapAsync calls return early, while methods that call
                // LeafletMapJSHandler directly must not run after this.
                if (destroying)
                {
                    _jsHandler = null;
                    _client.TokenApplied -= OnTokenApplied;
                    _mapService.SelectedLocatableObjectChanged -= OnSelectedLocatableObjectChanged;

                    LeafletMapJSHandler.MapObjectViewSelected -= OnMapObjectViewSelected;
                    LeafletMapJSHandler.GeolocationTrackingChanged -= OnGeolocationTrackingChanged;
                    LeafletMapJSHandler.MarkerAdded -= OnMarkerAdded;
                    LeafletMapJSHandler.ViewChanged -= OnViewChanged;
                    LeafletMapJSHandler.ClusterClicked -= OnClusterClicked;

                    LeafletMapJSHandler = null;
                }
            }
            finally
            {
                // Runs in finally, so base cleanup still happens if one of the unsubscriptions
                // throws.
                base.Destroy(true);
            }
        }

        #endregion Cleanup
    }

    #endregion Events handlers
}
