/*
 * A map view model that keeps map objects, selection, routes, search pins and correlation-search
 * results in step with a map view reached through an IMapListener. Calls that must reach the view
 * go through that listener; they do nothing until SetListener supplies one, and SetListener then
 * hands over the views already added and starts loading. Camera moves take two paths: on Android
 * they are written to MapCamera, and on other platforms they are sent out through
 * MoveToRegionRequested. On Android, a geolocation behavior is added to or removed from Behaviors
 * as location-permission events arrive, and it copies camera changes back into MapCamera. Destroy
 * drops the listener, unsubscribes from the permission event and detaches the behavior.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Distance = Xamarin.Forms.Maps.Distance;

namespace Lantedor.Mobile.Windows.Controls.Extended
{
    /// <summary>
    /// Class ExtendedMapControlViewModel.
    /// </summary>
    public class ExtendedMapControlViewModel : MapEngineViewModel, IExtendedMapEngine
    {
        /// <summary>
        /// Target for every view-side call; null until SetListener and again after Destroy, and
        /// each forwarding call uses a null check so calls made then change nothing on the view.
        /// </summary>
        private IMapListener _listener;
        /// <summary>
        /// Created only on Android, in the constructor, so it stays null elsewhere; it is attached
        /// to Behaviors later, and only once location permission is granted.
        /// </summary>
        private MapGeolocationBehavior _geolocationBehavior;
        /// <summary>
        /// Kept so Destroy can unsubscribe UpdateShowLocation from the same event instance.
        /// </summary>
        private PermissionGrantedEvent _permissionEvent;
        /// <summary>
        /// Last mode passed to SetGeolocationMode. When the behavior is attached later, after
        /// permission is granted, this value is applied to it, so a mode chosen before permission
        /// is not lost.
        /// </summary>
        private GeolocationMode _geolocationModeToApply;
        private readonly IMapService _mapService;
        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationService _navigationService;
        private readonly ICorrelationService _correlationService;
        private readonly IDatumFormattingService _datumFormattingService;
        private readonly IIncidentService _incidentService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        /// <summary>
        /// Set from outside; UpdateShowLocation and Destroy add the geolocation behavior to this
        /// list and remove it. While it is null, the behavior is never attached.
        /// </summary>
        private IList<Behavior> _behaviors;
        /// <summary>
        /// Source of ViewArea; a change to it also raises the view-changed notice through
        /// OnPropertyChanged.
        /// </summary>
        private MapSpan _visibleRegion;
        /// <summary>
        /// On Android, the camera request read by the view; it is written by SetViewArea, SetView
        /// and the behavior's camera-changed command.
        /// </summary>
        private MapCamera _mapCamera;

        /// <summary>
        /// Read again on each access; it decides the Android camera path or the event path, and
        /// whether the location behavior applies.
        /// </summary>
        private bool _isAndroidDevice => Device.RuntimePlatform == Device.Android;

        /// <summary>
        /// Gets a value indicating whether [enable clustering].
        /// </summary>
        /// <value><c>true</c> if [enable clustering]; otherwise, <c>false</c>.</value>
        public bool EnableClustering => true;

        /// <summary>
        /// Gets the minimum size of the cluster.
        /// </summary>
        /// <value>The minimum size of the cluster.</value>
        public int MinClusterSize { get; private set; } = 2;

        /// <summary>
        /// Gets the maximum size of items under cluster to explode.
        /// </summary>
        /// <value>The maximum size of items under cluster to explode.</value>
        public int MaxItemsUnderClusterToExplode { get; private set; } = 100;

        /// <summary>
        /// Each instance gets its own set, so the constructor can add the intrusion types to one
        /// map model without affecting the others.
        /// </summary>
        public sealed override ISet<Guid> SupportedMapObjectTypes { get; } =
            new HashSet<Guid>
            {
                EntityTypeId.Camera,
                EntityTypeId.Sequence,
                EntityTypeId.Alarm,
                EntityTypeId.Area,
                EntityTypeId.Door,
                EntityTypeId.Macro,
                EntityTypeId.TilePlugin,
                EntityTypeId.TileLayout,
                EntityTypeId.MobileUser,
                EntityTypeId.Rectangle,
                EntityTypeId.Polygon
            };

        /// <summary>
        /// Gets or sets the behaviors.
        /// </summary>
        /// <value>The behaviors.</value>
        public IList<Behavior> Behaviors
        {
            get => _behaviors;
            set => SetProperty(ref _behaviors, value);
        }

        /// <summary>
        /// Gets the current selection.
        /// </summary>
        /// <value>The current selection.</value>
        public IMapObject CurrentSelection => _mapService?.SelectedLocatableObject;

        /// <summary>
        /// Gets or sets the visible region.
        /// </summary>
        /// <value>The visible region.</value>
        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            // Through SetProperty, a new region also reaches the OnPropertyChanged override, which
            // raises the view-changed notice.
            set => SetProperty(ref _visibleRegion, value);
        }

        /// <summary>
        /// Gets or sets the map camera.
        /// </summary>
        /// <value>The map camera.</value>
        public MapCamera MapCamera
        {
            get => _mapCamera;
            set => SetProperty(ref _mapCamera, value);
        }

        /// <summary>
        /// Gets or sets the view area.
        /// </summary>
        /// <value>The view area.</value>
        public override IBounds ViewArea
        {
            // Null until VisibleRegion has been set. Assigning a value always animates the move.
            get => VisibleRegion?.ToGeoBounds();
            set => SetViewArea(value, true);
        }

        /// <summary>
        /// Gets or sets the mode of the supported geo location.
        /// </summary>
        /// <value>The mode of the supported geo location.</value>
        public IList<GeolocationMode> SupportedGeolocationMode => new List<GeolocationMode>{GeolocationMode.None,GeolocationMode.Follow,GeolocationMode.FollowWithHeading};

        public event EventHandler<EntitySelectedEventArg> ItemSelected;
        /// <summary>
        /// Raised by UpdateShowLocation with the permission result, on every platform.
        /// </summary>
        public event EventHandler<bool> OnUserLocationPermissionChanged;
        /// <summary>
        /// Used off Android only: the handler receives the target span and performs the move
        /// itself.
        /// </summary>
        public event EventHandler<MapSpan> MoveToRegionRequested;

        /// <summary>
        /// Only the views added by the last correlation search, so they can be removed without
        /// touching other map objects.
        /// </summary>
        private readonly List<IMapObjectView> _surroundingSearchViews = new List<IMapObjectView>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedMapControlViewModel"/> class.
        /// </summary>
        public ExtendedMapControlViewModel(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
                                           IMapService mapService,
                                           INavigationService navigationService,
                                           IPageDialogService pageDialogService,
                                           ICorrelationService correlationService,
                                           IDatumFormattingService datumFormattingService,
                                           IIncidentService incidentService,
                                           IEventAggregator eventAggregator,
                                           IAlarmService alarmService,
                                           IPersistentSettingsService persistentSettingsService,
                                           IGeolocationService geolocationService,
                                           IPermissionsService permissionsService) : base(mapService, alarmService, eventAggregator, persistentSettingsService, geolocationService, permissionsService)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _mapService = mapService;
            _correlationService = correlationService;
            _datumFormattingService = datumFormattingService;
            _incidentService = incidentService;
            _eventAggregator = eventAggregator;

            // The == true comparison treats a missing client or feature manager as the feature
            // being off, so Device and IntrusionArea are added only when the feature is enabled.
            if (_workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(KnownFeatures.IntrusionDetectionId) == true)
            {
                if (!SupportedMapObjectTypes.Contains(EntityTypeId.Device))
                    SupportedMapObjectTypes.Add(EntityTypeId.Device);
                if (!SupportedMapObjectTypes.Contains(EntityTypeId.IntrusionArea))
                    SupportedMapObjectTypes.Add(EntityTypeId.IntrusionArea);
            }

            // Runs before any cluster size is read, replacing the defaults of 2 and 100 with
            // configured values when those exist.
            SetAdvancedSettings();

            if (_isAndroidDevice)
            {
                // The command copies every camera change the behavior reports into MapCamera, so
                // later camera reads start from where the user left the map.
                _geolocationBehavior = new MapGeolocationBehavior()
                {
                    MapCameraChangedCommand = new ActionCommand<MapCamera>(OnMapCameraChanged)
                };
            }

            // Subscribes to location-permission results; the subscription is kept until Destroy.
            RegisterToUpdateShowLocation();
        }

        public override void SetMapId(Guid mapId)
        {
            base.SetMapId(mapId);
            // Reloads only if a listener is already set; before that, SetListener does the
            // loading.
            OnMapGuidChanged();
        }

        /// <summary>
        /// Adds the specified views.
        /// </summary>
        /// <param name="views">The views.</param>
        public override void Add(IEnumerable<IMapObjectView> views)
        {
            base.Add(views);

            // The base class records the views first, so Views already holds them when SetListener
            // later replays the list.
            _listener?.Add(views);
        }

        /// <summary>
        /// Adds the route.
        /// </summary>
        /// <param name="points">The points.</param>
        public void AddRoute(IList<GeoCoordinate> points)
        {
            // Routes go only to the listener; without one, the points are dropped.
            _listener?.AddRoute(points);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // Clears the listener's map. If the location behavior is attached, it also publishes
            // MapUserLocationClearedEvent so subscribers can drop the user marker; the correlation
            // list is left as it is.
            _listener?.Clear();

            if (_geolocationBehavior != null && Behaviors != null && Behaviors.Contains(_geolocationBehavior))
            {
                _eventAggregator.GetEvent<MapUserLocationClearedEvent>().Publish();
            }
        }
        /// <summary>
        /// Clears the selection.
        /// </summary>
        public void ClearSelection()
        {
            // Fire and forget: the method returns before the selection is cleared, and a failure
            // is traced rather than thrown to the caller.
            _mapService?.SelectAsync(null).OnException(exception => Application.Current.Trace("Error", "Unable to clear map selection", exception)).FireAndForget();
        }

        /// <summary>
        /// Moves to region.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="animated">if set to <c>true</c> [animated].</param>
        public override void MoveToRegion(IBounds bounds, bool animated)
        {
            SetViewArea(bounds, animated);
        }
        /// <summary>
        /// Unselects the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public override async Task Unselect(IMapObject item)
        {
            // The service selection is cleared whatever item is passed; only the listener is told
            // which item to unselect.
            if (_mapService != null) 
                await _mapService.SelectAsync(null);

            if (_listener != null) 
                await _listener.Unselect(item);
        }
        /// <summary>
        /// Selects the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public async Task Select(IMapObject item)
        {
            // The service is awaited first, so CurrentSelection already returns the item by the
            // time the listener is asked to select it.
            if (_mapService != null) 
                await _mapService.SelectAsync(item);

            if (_listener != null) 
                await _listener.Select(item);
        }

        /// <summary>
        /// Passes the items to the map service only; the listener is not involved.
        /// </summary>
        public void ExposeItems(List<IMapObject> items)
        { 
            _mapService?.ExposeItems(items);
        }

        public override void Remove(IEnumerable<IMapObjectView> views)
        {
            // Base removal comes first, then the listener, mirroring Add.
            base.Remove(views);

            _listener?.Remove(views);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; the work continues after they return.
        /// </summary>
        public override async void SetSearchPin(SearchPinInfo pin)
        {

            // A pin that carries a map object becomes an ordinary view that is added and selected.
            // Only pins without an object go to the listener as a search pin. If CreateViews
            // returns null or an empty list, nothing happens.
            var item = pin.MapObject;
            if (item != null)
            {
                var views = await _mapService.CreateViews(new List<IMapObject> { item });
                if (views != null && views.Count > 0)
                {
                    Add(views);
                    await Select(item);
                }
            }
            else
            {
                _listener?.SetSearchPin(pin);
            }
            
        }

        public override void ClearSearchPin()
        {
            _listener?.ClearSearchPin();
        }

        public void ClearCorrelationSearch()
        {
            // Remove receives this same list, so it must run before the list is cleared; clearing
            // first would remove nothing from the map.
            Remove(_surroundingSearchViews);
            _surroundingSearchViews.Clear();
        }

        public async Task PerformCorrelationSearch(GeoCoordinate location)
        {
            // Earlier results are always removed first, so searches never pile up. If either
            // service is missing, the call only clears.
            ClearCorrelationSearch();

            if (_correlationService != null && _datumFormattingService != null)
            {
                // A null result leaves the map with the earlier results already removed and
                // nothing new added.
                var results = await _correlationService.QueryAsync(location);
                if (results != null)
                {
                    var views = new List<IMapObjectView>();

                    var objs = _datumFormattingService.BuildMapObjectViews(results);
                    foreach (var result in objs)
                    {
                        // Built items that are not map object views are dropped silently, and an
                        // object the map already shows keeps its own view, which the clear leaves.
                        if (result is IMapObjectView view && GetView(view.MapObject) == null)
                        {
                            views.Add(view);
                        }
                    }

                    if (views.Count > 0)
                    {
                        // Add sends the views to both the base class and the listener. They are
                        // also recorded so the next clear or search removes them.
                        Add(views);

                        _surroundingSearchViews.AddRange(views);
                    }
                }
            }
        }

        public override Task<string> TakeSnapshot()
        {
            // With no listener, the value returned is null rather than a task.
            return _listener?.TakeSnapshot();
        }

        public override bool SupportsGeolocationMode(GeolocationMode geolocationMode)
        {
           // SupportedGeolocationMode builds a new list on each read: None, Follow and
           // FollowWithHeading.
           return SupportedGeolocationMode.Contains(geolocationMode);
        }

        public override void Zoom(bool zoomingIn)
        {
        }

        public override void CenterMapObjectView(IMapObject locatable,double bottomPaddingRatio = 0)
        {
            // The bounds of the last tapped search result take precedence over the current view
            // area. If both are null, the map does not move.
            var currentBounds = _mapService.LastSearchResultTappedBounds ?? ViewArea;
            if (currentBounds != null)
            {
                // Moves the center south so the object sits above the middle. For example, with a
                // height of 0.02, a ratio of 0.5 and an object at latitude 45.0, the center
                // becomes 44.995 and the object is a quarter of the height above center. A ratio
                // of 0 centers it.
                var newCenterCoordinateLatitude = locatable.Latitude - (currentBounds.Height * bottomPaddingRatio / 2);
                var newCenter = new GeoCoordinate(newCenterCoordinateLatitude, locatable.Longitude);
                // Keeps the current width and height, so the zoom stays the same and only the
                // center moves, with animation.
                var newBounds = CreateBounds(newCenter, currentBounds.Width, currentBounds.Height);
                MoveToRegion(newBounds, true);
            }
        }

        public IBounds CreateBounds(GeoCoordinate geoCoordinate, double width, double height)
        {
            return new GeoBounds(geoCoordinate, width, height);
        }

        public override void SetGeolocationMode(GeolocationMode geolocationMode)
        {
            // The mode is pushed to the behavior only while the behavior is attached, but it is
            // always stored so UpdateShowLocation can apply it when the behavior is attached
            // later.
            if (_geolocationBehavior != null && Behaviors != null && Behaviors.Contains(_geolocationBehavior))
            {
                _geolocationBehavior.GeolocationMode = geolocationMode;
            }

            _geolocationModeToApply = geolocationMode;
        }

        /// <summary>
        /// Forwards the geolocation mode.
        /// </summary>
        /// <param name="geolocationMode">The geolocation mode.</param>
        public void ForwardGeolocationMode(GeolocationMode geolocationMode)
        {
            // Publishes the mode for other subscribers; it does not change this instance's own
            // mode.
            _eventAggregator?.GetEvent<GeolocationModeChangedEvent>()?.Publish(geolocationMode);
        }

        /// <summary>
        /// Users the interaction disable user tracking.
        /// </summary>
        public void UserInteractionDisableUserTracking()
        {
            // Acts only while tracking is on. It tells the behavior that the user moved the map,
            // then sets the base GeolocationMode to None; if the mode is already None, nothing
            // happens.
            if (_geolocationBehavior.GeolocationMode != GeolocationMode.None)
            {
                _geolocationBehavior.UserInteractionDisableGeolocation();
                GeolocationMode = GeolocationMode.None;
            }
        }

        public override void SetView(GeoCoordinate coordinate, int? zoomLevel = null)
        {
            // A null zoomLevel keeps the current visible radius, which requires VisibleRegion to
            // be set. Otherwise the zoom level is turned into a radius by
            // ZoomLevelToRadiusInMeters and rounded to whole meters.
            if (_isAndroidDevice)
            {
                MapCamera = new MapCamera
                {
                    Animated = true,
                    Latitude = coordinate.Latitude,
                    Longitude = coordinate.Longitude,
                    Heading = 0,
                    Tilt = 0,
                    ZoomRadiusInMeters = zoomLevel == null ? Convert.ToInt32(VisibleRegion.Radius.Meters) : Convert.ToInt32(ZoomLevelToRadiusInMeters(coordinate.Latitude, zoomLevel.Value)),
                    ApplyEvenIfAnimating = true
                };
            }
            else
            {
                // Same radius choice as the Android path, but the span is sent through
                // MoveToRegionRequested for the handler to apply.
                var radius = zoomLevel == null ? VisibleRegion.Radius : Xamarin.Forms.Maps.Distance.FromMeters(ZoomLevelToRadiusInMeters(coordinate.Latitude, zoomLevel.Value));
                MoveToRegionRequested?.BeginInvoke(this, MapSpan.FromCenterAndRadius(coordinate.ToPosition(), radius), null, null);
            }
        }

        public void RaiseMapClick(GeoCoordinate location)
        {
        }

        public async void RaiseMapLongClick(GeoCoordinate location)
        {
            try
            {
                var actions = new List<string>();

                // The correlation service controls both the incident option and the search
                // options; street view depends only on the map service.
                var supportsCorrelation = _correlationService != null;
                var supportsStreetView = _mapService.SupportsStreetView;

                // The chosen entry is matched against these localized labels by text, so each
                // action is identified by what the user saw.
                var clearSearch = ResourcesProvider.GetString("STE_CLEAR_SEARCH");
                var correlationSearch = ResourcesProvider.GetString("STE_SEARCH_SURROUNDING_DATA");
                var createIncident = ResourcesProvider.GetString("STE_CREATE_INCIDENT");
                var showStreetView = ResourcesProvider.GetString("STE_SHOW_STREETVIEW");

                if (supportsCorrelation)
                {
                    actions.Add(createIncident);

                    // The clear option is offered only while correlation results are on the map.
                    if (_surroundingSearchViews.Any())
                    {
                        actions.Add(clearSearch);
                    }

                    actions.Add(correlationSearch);
                }

                if (supportsStreetView)
                {
                    actions.Add(showStreetView);
                }

                // With no actions available, no sheet is shown at all.
                if (actions.Count > 0)
                {
                    var result = await _pageDialogService.DisplayActionSheetAsync(ResourcesProvider.GetString("STR_SELECT_AN_ACTION"), ResourcesProvider.GetString("STR_CANCEL"), null, actions.ToArray());
                    // A null or empty result means the sheet was cancelled or dismissed, so
                    // nothing runs.
                    if (!string.IsNullOrEmpty(result))
                    {
                         if (result == correlationSearch)
                         {
                             // Started without waiting; its failures are not caught by the handler
                             // below.
                             PerformCorrelationSearch(location).FireAndForget();
                         }
                         else if (result == clearSearch)
                         {
                             ClearCorrelationSearch();
                         }
                         else if (result == createIncident)
                         {
                             _incidentService.CreateIncident(location).FireAndForget();
                         }
                         else if (result == showStreetView)
                         {
                             _mapService.ShowStreetView(_navigationService, location).FireAndForget();
                         }
                    }
                }
            } 
            catch(Exception e)
            {
                // Catches errors from building or showing the sheet, which an async void method
                // would otherwise let escape; they are traced and not rethrown.
                Application.Current.Trace("An error has occurred with map actions",e, this);
            }
        }

        public void SetListener(IMapListener listener)
        {
            // Replaces any earlier listener without detaching it.
            _listener = listener;

            // Loading waits for a listener, because Add, Select and the other calls do nothing
            // while it is null; the views added before it came are handed to it first.
            _listener?.Add(Views.ToList());
            // Loading starts only after the listener holds every existing view.
            OnLoaded();
        }

        private void RegisterToUpdateShowLocation()
        {
            try
            {
                // Kept in a field for unsubscribing in Destroy.
                _permissionEvent = _eventAggregator.GetEvent<PermissionGrantedEvent>();
                // The filter lets through only LocationWhenInUse requests; other permission
                // results never reach UpdateShowLocation.
                _permissionEvent.Subscribe(UpdateShowLocation, EventAggregator.CallOnUIThread, false,
                    request => request.Permission == Permission.LocationWhenInUse);
            }
            catch (Exception exception)
            {
                // A registration failure is traced locally and swallowed, so construction finishes
                // without permission updates.
                _workspaceSecurityCenterClient?.DiagnosticManager?.TraceLocal("Error", nameof(ExtendedMapControlViewModel), "Unable to register to update show location",exception,true);
            }
        }

        private void SetAdvancedSettings()
        {
            AdvancedSettings advancedSettings = _workspaceSecurityCenterClient?.AdvancedSettings;
            if (advancedSettings != null)
            {
                // A missing key leaves the default in place; for example, a MinClusterSize setting
                // of 3 replaces the default of 2.
                if (advancedSettings.TryGetValue("MinClusterSize", out int minClusterSize))
                {
                    MinClusterSize = minClusterSize;
                }

                if (advancedSettings.TryGetValue("MaxItemsUnderClusterToExplode", out int maxItemsUnderClusterToExplode))
                {
                    MaxItemsUnderClusterToExplode = maxItemsUnderClusterToExplode;
                }
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            // A new visible region also raises the view-changed notice, so consumers of ViewArea
            // learn about the move.
            if (args.PropertyName == nameof(VisibleRegion))
            {
                RaiseViewChanged();
            }
        }
        
        private void OnMapGuidChanged()
        {
            if (_listener != null)
            {
                // Queued onto the main thread, so loading and the view-changed notice run after
                // SetMapId returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    OnLoaded();
                    RaiseViewChanged();
                }); 
            }
        }


        /// <summary>
        /// Updates the show location.
        /// </summary>
        /// <param name="showLocationRequest">The show location request.</param>
        private void UpdateShowLocation(PermissionRequest showLocationRequest)
        {
            //Since it will be called on the UI thread
            //it's possible that by the time we receive 
            //that the ViewModel is destroyed
            if (IsDestroyed)
            {
                return;
            }

            var isLocationPermissionGranted = showLocationRequest.IsGranted;

            // The behavior exists only on Android, and a null Behaviors list skips this step,
            // although the event below is still raised.
            if (_isAndroidDevice 
                && Behaviors != null)
            {
                //we apply the behavior to only the Android device
                //This behavior will attach the myLocation button on the xaml map control
                if (isLocationPermissionGranted && 
                    !Behaviors.Contains(_geolocationBehavior))
                {
                    // Attached first, then given the stored mode, so a mode requested before
                    // permission takes effect now.
                    Behaviors.Add(_geolocationBehavior);
                    _geolocationBehavior.GeolocationMode = _geolocationModeToApply;
                }
                else if (!isLocationPermissionGranted
                         && Behaviors.Contains(_geolocationBehavior))
                {
                    // On refusal, the behavior is detached only if it is currently attached.
                    Behaviors.Remove(_geolocationBehavior);
                }
            }

            // Raised on every platform, whether or not the behavior changed.
            OnUserLocationPermissionChanged?.Invoke(this, isLocationPermissionGranted);
        }

        private void OnMapCameraChanged(MapCamera mapCamera)
        {
            // Copies the camera reported by the behavior, so bindings on MapCamera follow user
            // gestures.
            MapCamera = mapCamera;
        }

        private void SetViewArea(IBounds bounds, bool animated)
        {
            if (_isAndroidDevice)
            {
                // The radius comes from the bounds converted to a span and is truncated to whole
                // meters; heading and tilt are reset to 0.
                MapCamera = new MapCamera
                {
                    Animated = animated,
                    Latitude = bounds.Center.Latitude,
                    Longitude = bounds.Center.Longitude,
                    ZoomRadiusInMeters = (int)bounds.ToMapSpan().Radius.Meters,
                    Heading = 0,
                    Tilt = 0,
                    ApplyEvenIfAnimating = true
                };
            }
            else
            {
                // Off Android, the bounds are converted to a span and sent through the event for
                // the view's handler.
                MoveToRegionRequested?.BeginInvoke(this, bounds.ToMapSpan(), null, null);
            }
        }

        private static double ZoomLevelToRadiusInMeters(double latitude, int zoomLevel)
        {
            //https://docs.mapbox.com/help/glossary/zoom-level/#zoom-levels-14-through-16
            const double earthEquatorCircumference = 156543.03392;
            // Meters per pixel at zoom 0 on the equator, scaled by the cosine of the latitude and
            // halved for each zoom level. For example, zoom 16 at latitude 45 gives 156543.03392 ×
            // 0.7071 / 65536 ≈ 1.69, which SetView rounds to 2.
            return earthEquatorCircumference * Math.Cos(latitude * Math.PI / 180) / (Math.Pow(2, zoomLevel));
        }

        protected override void Destroy(bool destroying)
        {
            // Base teardown runs first; the local cleanup follows only on a real destroy.
            base.Destroy(destroying);
            
            if (destroying)
            {
                // With the listener cleared, any later forwarding call changes nothing on the
                // view.
                _listener = null;
                _permissionEvent?.Unsubscribe(UpdateShowLocation);
                if (Device.RuntimePlatform == Device.Android && _geolocationBehavior != null)
                {
                    // The command is cleared and the behavior detached so the view can no longer
                    // push camera changes into this destroyed model.
                    _geolocationBehavior.MapCameraChangedCommand = null;
                    Behaviors?.Remove(_geolocationBehavior);
                }  
                
                _geolocationBehavior = null;
            }
        }
    }
}
