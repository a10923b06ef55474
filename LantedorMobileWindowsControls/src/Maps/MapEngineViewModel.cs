/*
 * Base view model for a map control. It keeps the shown object views keyed by their map object's
 * Guid, plus the layers and the user-location tracking mode, while subclasses do the actual
 * drawing and navigation. Any change to the tracking mode or to the power-saving flag goes through
 * the parameterless SetGeolocationMode. That method hands the engine None while the page is
 * hidden, and otherwise the current mode. Page lifecycle callbacks flip the power-saving flag and
 * turn tracking off on sleep. Navigation callbacks attach and detach the geolocation service
 * handlers in pairs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Essentials;
using Xamarin.Forms;
using PermissionStatus = Lantedor.Mobile.Core.Permissions.PermissionStatus;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    public abstract class MapEngineViewModel : ViewModelBase, IMapControl
    {
        private readonly List<IMapLayer> _layers = new List<IMapLayer>();
        /// <summary>
        /// Keyed by each view's map object GuidValue; a later view with the same id replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<Guid, IMapObjectView> _views = new Dictionary<Guid, IMapObjectView>();
        private readonly IEventAggregator _eventAggregator;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IGeolocationService _geolocationService;
        private readonly IPermissionsService _permissionsService;
        /// <summary>
        /// Static, so it is shared by every instance: only the first CheckTrackingStatus in the
        /// process prompts the user, and later ones just read the status.
        /// </summary>
        private static bool LocationPermissionRequested;

        private readonly bool _isPlatformAndroid = Device.RuntimePlatform.Equals("Android");

        public event EventHandler Loaded;
        public event EventHandler ViewChanged;

        private double _mapWidth;
        public double MapWidth { get => _mapWidth; set => SetProperty(ref _mapWidth, value); }

        private double _mapHeight;
        public double MapHeight { get => _mapHeight; set => SetProperty(ref _mapHeight, value); }

        public abstract IBounds ViewArea { get; set; }

        public abstract ISet<Guid> SupportedMapObjectTypes { get; }

        public IEnumerable<IMapObjectView> Views => _views.Values;

        /// <summary>
        /// Falls back to GeoCoordinate.Unknown while no view area is set.
        /// </summary>
        public GeoCoordinate Center => ViewArea?.Center ?? GeoCoordinate.Unknown;

        /// <summary>
        /// Read-only wrapper over the live list, so layers added later through InsertLayers show
        /// through it, while writes through it throw NotSupportedException.
        /// </summary>
        public IList<IMapLayer> Layers => new ReadOnlyCollection<IMapLayer>(_layers);

        public Guid MapId { get; private set; }

        /// <summary>
        /// Builds a new list on each read and skips views whose MapObject is null.
        /// </summary>
        public IList<IMapObject> MapObjects
        {
            get
            {
                var result = new List<IMapObject>(_views.Count);
                foreach (var keyValuePair in _views)
                {
                    var view = keyValuePair.Value;
                    if (view.MapObject != null)
                    {
                        result.Add(view.MapObject);
                    }
                }
                return result;
            }
        }

        public int MaxZoom { get; set; }

        protected IAlarmService AlarmService { get; }

        protected IMapService MapService { get; }

        private bool _isGeolocationInPowerSavingMode;
        /// <summary>
        /// The change callback reapplies the mode, so hiding the page stops tracking on the engine
        /// and showing it again resumes it.
        /// </summary>
        public bool IsGeolocationInPowerSavingMode
        {
            get => _isGeolocationInPowerSavingMode;
            private set
            {
                if (_isGeolocationInPowerSavingMode == value)
                {
                    return;
                }

                SetProperty(ref _isGeolocationInPowerSavingMode, value, OnIsGeolocationInPowerSavingModeChanged);
            }
        }

        private GeolocationMode _geolocationMode;
        /// <summary>
        /// Leaving a tracking mode for None records the old mode. For example, Follow to None
        /// stores Follow so the toggle command can restore it, while None to None leaves the record
        /// untouched.
        /// </summary>
        public GeolocationMode GeolocationMode
        {
            get => _geolocationMode;
            set
            {
                if (_geolocationMode != GeolocationMode.None && value == GeolocationMode.None)
                {
                    GeolocationModeBeforeDisabled = _geolocationMode;
                }

                SetProperty(ref _geolocationMode, value, OnGeolocationChanged);
            }
        }

        private GeolocationMode _geolocationModeBeforeDisabled;
        public GeolocationMode GeolocationModeBeforeDisabled
        {
            get => _geolocationModeBeforeDisabled;
            set => SetProperty(ref _geolocationModeBeforeDisabled, value);
        }

        private bool _hasLocationPermission;
        /// <summary>
        /// Set by CheckTrackingStatus to true only when the permission is granted and the
        /// geolocation service is enabled.
        /// </summary>
        public bool HasLocationPermission
        {
            get => _hasLocationPermission;
            set => SetProperty(ref _hasLocationPermission, value);
        }


        protected MapEngineViewModel(
            IMapService mapService,
            IAlarmService alarmService,
            IEventAggregator eventAggregator,
            IPersistentSettingsService persistentSettingsService,
            IGeolocationService geolocationService,
            IPermissionsService permissionsService)
        {
            MapService = mapService;
            AlarmService = alarmService;

            _eventAggregator = eventAggregator;
            _persistentSettingsService = persistentSettingsService;
            _geolocationService = geolocationService;
            _permissionsService = permissionsService;
            // Subscription happens at construction, so the aggregator event can change the mode
            // before the page is navigated to.
            SubscribeEvents();
        }

        public void Add(IMapObjectView view)
        {
            Add(new List<IMapObjectView> { view });
        }

        /// <summary>
        /// Null or empty input is ignored, and views without a map object id are skipped.
        /// </summary>
        public virtual void Add(IEnumerable<IMapObjectView> views)
        {
            if (views is null || !views.Any())
                return;

            Guid key = default;
            foreach (var view in views)
            {
                if (view.MapObject?.GuidValue is Guid id)
                {
                    key = id;
                    _views[key] = view;
                }
            }
        }

        /// <summary>
        /// Does nothing here; engines that show directions override it.
        /// </summary>
        public virtual void AddDirections(Directions directions)
        {

        }

        /// <summary>
        /// Returns null when no view is stored for the object's id; mapObject itself must not be
        /// null.
        /// </summary>
        public IMapObjectView GetView(IMapObject mapObject)
        {
            _views.TryGetValue(mapObject.GuidValue, out IMapObjectView view);
            return view;
        }

        /// <summary>
        /// Appends without checking for duplicates; null is ignored.
        /// </summary>
        public virtual void InsertLayers(IEnumerable<IMapLayer> layers)
        {
            if (layers != null)
            {
                _layers.AddRange(layers);
            }
        }

        public abstract void Clear();

        public void Remove(IMapObjectView view)
        {
            Remove(new List<IMapObjectView> { view });
        }

        public abstract void SetView(GeoCoordinate coordinate, int? zoomLevel = null);

        public abstract void MoveToRegion(IBounds viewArea, bool animated);
        public abstract void CenterMapObjectView(IMapObject locatable, double bottomPaddingRatio = 0);

        public virtual void SetMapId(Guid mapId)
        {
            MapId = mapId;
        }

        /// <summary>
        /// Forgets the removed views, unless another view has taken their object's id since.
        /// </summary>
        public virtual void Remove(IEnumerable<IMapObjectView> views)
        {
            // Null input and null entries are ignored.
            foreach (var view in views?.ToList() ?? new List<IMapObjectView>())
            {
                if (view?.MapObject != null && GetView(view.MapObject) == view)
                    _views.Remove(view.MapObject.GuidValue);
            }
        }

        public abstract void SetSearchPin(SearchPinInfo pin);

        public abstract void ClearSearchPin();

        /// <summary>
        /// First clears the selection in the background. If a mode was recorded when tracking was
        /// switched off, it comes back, or becomes None when the engine no longer supports it.
        /// Otherwise the mode cycles None to Follow to FollowAndRotate to None, skipping
        /// unsupported steps. For example, Follow without rotate support goes straight to None.
        /// </summary>
        public void ExecuteToggleTrackingCommand()
        {
            MapService.SelectAsync(null)
                      .OnException(exc => Xamarin.Forms.Application.Current.Trace("Error trying to unselect entity when toggling tracking mode", exc))
                      .FireAndForget();

            if (_geolocationModeBeforeDisabled != GeolocationMode.None)
            {
                // The backing field is written directly, bypassing the setter's recording logic.
                // The tail of this method therefore persists the mode, raises the change and
                // applies it by hand.
                _geolocationMode = SupportsGeolocationMode(_geolocationModeBeforeDisabled) ? _geolocationModeBeforeDisabled : GeolocationMode.None;
                GeolocationModeBeforeDisabled = GeolocationMode.None;
            }
            else
            {
                switch (GeolocationMode)
                {
                    case GeolocationMode.None:
                        if (SupportsGeolocationMode(GeolocationMode.Follow))
                        {
                            _geolocationMode = GeolocationMode.Follow;
                        }

                        break;
                    case GeolocationMode.Follow:
                        _geolocationMode = SupportsGeolocationMode(GeolocationMode.FollowAndRotate) ? GeolocationMode.FollowAndRotate : GeolocationMode.None;
                        break;
                    case GeolocationMode.FollowAndRotate:
                        _geolocationMode = GeolocationMode.None;
                        break;
                }
            }

            _persistentSettingsService.MapGeolocationMode = GeolocationMode;
            RaisePropertyChanged(nameof(GeolocationMode));
            OnGeolocationChanged();
        }

        public void RestoreGeolocationMode(bool hasSelectedItem, bool previewMode)
        {
            // The saved mode is used only with permission, no selected item and no preview;
            // otherwise tracking is off.
            var modeToRestore = HasLocationPermission && !hasSelectedItem && !previewMode ? _persistentSettingsService.MapGeolocationMode : GeolocationMode.None;
            AdjustGeolocationModeWithSupportedModes(modeToRestore);
            SetGeolocationMode();
            // Once tracking is active, the recorded mode is cleared so a later toggle cycles
            // instead of restoring a stale mode.
            if (GeolocationMode != GeolocationMode.None)
            {
                GeolocationModeBeforeDisabled = GeolocationMode.None;
            }
        }

        public abstract void SetGeolocationMode(GeolocationMode geolocationMode);

        public abstract bool SupportsGeolocationMode(GeolocationMode geolocationMode);

        public void ShowViewArea(IBounds viewArea, bool animated)
        {
            if (viewArea != null)
            {
                // Tracking is switched off and None persisted before moving; the setter records
                // the previous mode for the toggle command.
                _persistentSettingsService.MapGeolocationMode = GeolocationMode = GeolocationMode.None;
                MoveToRegion(viewArea, animated);
            }
        }

        public abstract void Zoom(bool zoomingIn);

        protected void OnLoaded()
        {
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseViewChanged()
        {
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }

        public abstract Task Unselect(IMapObject view);
        public abstract Task<string> TakeSnapshot();

        /// <summary>
        /// Exceptions are logged and swallowed, leaving HasLocationPermission unchanged.
        /// </summary>
        public async Task CheckTrackingStatus()
        {
            try
            {
                // The rationale text is shown before the request prompt.
                var permission = _permissionsService.Permission(Permission.LocationWhenInUse).WithRationale(
                    ResourcesProvider.GetString("STE_MESSAGE_INFO_MAP_LOCATION_PERMISSION_RATIONALE"),
                    RationaleTiming.BeforeRequest);

                PermissionStatus permissionStatus;
                if (LocationPermissionRequested)
                {
                    permissionStatus = await permission.CheckStatusAsync();
                }
                else
                {
                    LocationPermissionRequested = true;
                    permissionStatus = await permission.RequestAsync();
                }

                HasLocationPermission = permissionStatus == PermissionStatus.Granted && _geolocationService.IsEnabled;
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Error while checking tracking status on map", ex);
            }
        }

        private void SubscribeEvents()
        {
            // Passing false as the last argument asks for a weak reference, so the subscription
            // doesn't keep this view model alive once it is discarded.
            _eventAggregator?.GetEvent<GeolocationModeChangedEvent>()?.Subscribe(OnGeolocationModeChangedEvent,
                EventAggregator.CallOnUIThread, false);
        }

        #region Settings section related methods

        /// <summary>
        /// Falls back one step at a time: FollowAndRotate becomes Follow when only Follow is
        /// supported, and any other unsupported mode becomes None.
        /// </summary>
        private void AdjustGeolocationModeWithSupportedModes(GeolocationMode geolocationMode)
        {
            if (SupportsGeolocationMode(geolocationMode))
            {
                GeolocationMode = geolocationMode;
            }
            else if (geolocationMode == GeolocationMode.FollowAndRotate && SupportsGeolocationMode(GeolocationMode.Follow))
            {
                GeolocationMode = GeolocationMode.Follow;
            }
            else
                GeolocationMode = GeolocationMode.None;
        }
        #endregion

        /// <summary>
        /// Set the map object as selected if possible.
        /// </summary>
        protected virtual void Select(IMapObject mapObject)
        {
            // Does nothing when MapService is null; failures are only logged.
            MapService?.SelectAsync(mapObject)
                .OnException(exception =>
                {
                    Xamarin.Forms.Application.Current.Trace("Error", "Unable to select map object", exception);
                })
                .FireAndForget();
        }

        #region Geolocation

        private void SetGeolocationMode()
        {
            // In power-saving mode the engine gets None, but the GeolocationMode property keeps
            // its value, so tracking resumes when the page reappears.
            var geoLocationModeToSet = _isGeolocationInPowerSavingMode ? GeolocationMode.None : GeolocationMode;
            Device.BeginInvokeOnMainThread(() =>
            {
                // The screen stays on only while a tracking mode is applied; the setting is made
                // on the main thread.
                DeviceDisplay.KeepScreenOn = geoLocationModeToSet != GeolocationMode.None;
            });

            SetGeolocationMode(geoLocationModeToSet);
        }

        private void OnGeolocationChanged()
        {
            SetGeolocationMode();
        }

        private void OnIsGeolocationInPowerSavingModeChanged()
        {
            SetGeolocationMode();
        }
        #endregion

        #region Base overrides

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The setter ignores unchanged values, so the mode is reapplied only on a real
            // visibility change.
            IsGeolocationInPowerSavingMode = false;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            IsGeolocationInPowerSavingMode = true;
        }

        public override void OnSleep()
        {
            base.OnSleep();
            // Goes through the setter, so the current mode is recorded as the one before
            // disabling, but the persisted setting is not changed.
            GeolocationMode = GeolocationMode.None;
        }

        public override void OnResume()
        {
            // Resuming only rechecks permission; it does not restore the tracking mode turned off
            // in OnSleep.
            CheckTrackingStatus().OnException(exc =>
            {
                Xamarin.Forms.Application.Current.Trace("There was an error trying to check the tracking status after OnAppearing", exc);
            }).FireAndForget();
            base.OnResume();
        }

        private void OnGeolocationModeChangedEvent(GeolocationMode geolocationMode)
        {
            // Unlike the toggle command, this path persists the field after the setter has run.
            GeolocationMode = geolocationMode;
            _persistentSettingsService.MapGeolocationMode = _geolocationMode;
        }

        private void OnGeolocationEnabledChanged(object sender, bool locationEnabled)
        {
            // Marshalled to the main thread because the handler changes bound properties.
            // Disabling location turns tracking off and drops the permission flag. Enabling it
            // rechecks permission only when the flag is false.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!locationEnabled)
                {
                    GeolocationMode = GeolocationMode.None;
                    HasLocationPermission = false;
                }
                else if (!HasLocationPermission)
                {
                    CheckTrackingStatus().OnException(exc => { Xamarin.Forms.Application.Current.Trace("There was an error trying to check the tracking status on when the device's global location setting was enabled", exc); }).FireAndForget();
                }
            });
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // These handlers are attached here and detached in OnNavigatedFrom; the two must stay
            // paired, or repeated navigation would stack duplicate handlers.
            _geolocationService.GeolocationEnabledChanged += OnGeolocationEnabledChanged;
            _geolocationService.PositionError += OnGeolocationPositionError;
            // On Android, permission is checked on forward navigation only, not when returning to
            // this page.
            if (_isPlatformAndroid && !parameters.IsNavigatingBack)
            {
                CheckTrackingStatus().OnException(exc => { Xamarin.Forms.Application.Current.Trace("There was an error trying to check the tracking status after OnNavigatedTo", exc); }).FireAndForget();
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            _geolocationService.GeolocationEnabledChanged -= OnGeolocationEnabledChanged;
            _geolocationService.PositionError -= OnGeolocationPositionError;
        }

        private void OnGeolocationPositionError(object sender, GeolocationError e)
        {
            Xamarin.Forms.Application.Current.Trace("Debug", $"Error getting GeolocationPosition with : {e}");
        }
        #endregion
    }
}
