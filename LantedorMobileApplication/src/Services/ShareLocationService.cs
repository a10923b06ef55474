/*
 * Shares the device's position with the security center server while the persisted sharing setting
 * is on. Starting checks permission, availability and enablement, then registers this object as a
 * geolocation listener. Each position reported through OnPositionUpdated is written to the cached
 * mobile application and, on success, triggers a debouncer that later runs
 * UpdatePositionToServerAsync. That upload goes through the logged-on client, or, after an
 * inactivity disconnect with an unexpired token, through a direct offline push. Sharing starts
 * from the constructor, app resume, location being switched on, position errors and
 * StartSharingAsync; SharingStarted reports each start or stop.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Reflection;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;
using IPageDialogService = Lantedor.Mobile.Core.Services.IPageDialogService;

namespace Lantedor.Mobile.Application.Services
{
    class ShareLocationService : IShareLocationService, IGeolocationListener
    {
        /// <summary>
        /// Static, so shared by every instance: the first permission check triggers the OS request,
        /// and every later one only reads the status.
        /// </summary>
        private static bool LocationPermissionRequested;

        /// <summary>
        /// Coalesces the triggers from UpdateTrackingData into calls of
        /// UpdatePositionToServerAsync; it is created with 2000 and 10000 milliseconds as its
        /// timing arguments.
        /// </summary>
        private readonly Debouncer _positionDebouncer;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IGeolocationService _geolocationService;
        private readonly IPermissionsService _permissionService;
        private readonly IPageDialogService _pageDialogService;
        private readonly ILoginHistory _loginHistory;
        private readonly ILogonService _logonService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly ICachedMobileApplication _cachedMobileApplication;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set true only after InternalStartSharingAsync passes all its checks; OnAppResumed reads
        /// it so it does not start sharing twice.
        /// </summary>
        private bool _isSharingLocation;

        /// <summary>
        /// Listener callback exposed through IGeolocationListener; it returns
        /// OnCurrentPositionChanged, so reported positions flow into UpdateTrackingData.
        /// </summary>
        public Action<GeolocationPosition> OnPositionUpdated { get => OnCurrentPositionChanged; }
        /// <summary>
        /// Derived from _trackingRefreshDelay: the default of one minute gives 60000, and a server
        /// setting of 30 seconds gives 30000.
        /// </summary>
        public int MinimumTimeBeforeUpdateInMS { get => (int)_trackingRefreshDelay.TotalMilliseconds; }
        /// <summary>
        /// Starts at 50 metres; TrackingRefreshMinDistanceInMeters replaces it when the client
        /// connects.
        /// </summary>
        public int MinimumDistanceBeforeUpdateInMeters { get; private set; } = 50;
        public bool NeedHeading { get => false; }
        /// <summary>
        /// Chosen once per instance from the runtime platform: Android asks for LocationAlways and
        /// every other platform for Location. The same value is used for the status check, the
        /// request and the settings redirect.
        /// </summary>
        private Permission _permissionLocationToRequest = Device.RuntimePlatform == "Android" ? Permission.LocationAlways : Permission.Location;
        private TimeSpan _trackingRefreshDelay = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Used only as the debouncer's first timing argument; it is readonly, unlike
        /// _trackingRefreshDelay, which the server can change.
        /// </summary>
        private readonly TimeSpan _trackingMinimumRefreshDelay = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Raised with true after a successful start, and with false on each failed start path and
        /// on each stop.
        /// </summary>
        public event EventHandler<bool> SharingStarted;

        public ShareLocationService(
            IGeolocationService geolocationService,
            IPermissionsService permissionService,
            IPageDialogService pageDialogService,
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
            ILoginHistory loginHistory,
            ILogonService logonService,
            ICachedMobileApplication cachedMobileApplication,
            IEventAggregator eventAggregator,
            IPersistentSettingsService persistentSettingsService)
        {
            _geolocationService = geolocationService;
            _permissionService = permissionService;
            _pageDialogService = pageDialogService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _loginHistory = loginHistory;
            _logonService = logonService;
            _persistentSettingsService = persistentSettingsService;
            _cachedMobileApplication = cachedMobileApplication;
            _eventAggregator = eventAggregator;

            _workspaceSecurityCenterClient.Connected += OnWorkspaceSecurityCenterClientConnected;

            // The debounced action starts the upload without awaiting it;
            // UpdatePositionToServerAsync catches and traces its own exceptions.
            _positionDebouncer = new Debouncer(false, () =>
            {
                UpdatePositionToServerAsync().FireAndForget();
            }, (int)_trackingMinimumRefreshDelay.TotalMilliseconds, (int)(TimeSpan.FromSeconds(10).TotalMilliseconds));

            // Anything thrown while reading IsEnabled or the sharing setting is treated like
            // disabled geolocation and only traced, so construction does not fail.
            try
            {
                if (!_geolocationService.IsEnabled)
                {
                    global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Information, "Geolocation is not enabled, please make sure you have permission for this app and that our global settings for location is ON.");
                }

                if (_persistentSettingsService.ShareLocationToSecurityCenterEnabled)
                {
                    // The automatic start is posted to the main thread, so the constructor returns
                    // before any permission prompt or alert. Passing false means no redirect to
                    // the settings screen when permission is missing.
                    global::Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        InternalStartSharingAsync(false)
                        .OnException(ex =>
                        {
                            global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Warning, "Unable to start tracking on start", ex);
                        })
                        .FireAndForget();
                    });
                }
            }
            catch
            {
                global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Information, "Geolocation is not enabled, please make sure you have permission for this app and that our global settings for location is ON.");
            }

            _eventAggregator
                .GetEvent<AppLifeCycleEvent>()
                .Subscribe(OnAppResumed, true);
        }



        /// <summary>
        /// Only reads the permission status and never prompts. All three conditions must hold, so a
        /// granted permission with the setting off still returns false.
        /// </summary>
        public async Task<bool> AreRequirementsMetAsync()
        {
            var permissionStatus = await _permissionService.Permission(_permissionLocationToRequest).CheckStatusAsync();
            return permissionStatus == PermissionStatus.Granted
                && _geolocationService.IsEnabled
                && _persistentSettingsService.ShareLocationToSecurityCenterEnabled;
        }

        /// <summary>
        /// User-initiated entry: it passes true so that a denied permission sends the user toward
        /// the settings screen. Failures are traced, not rethrown, and the outcome is reported
        /// through SharingStarted.
        /// </summary>
        public async Task StartSharingAsync()
        {
            try
            {
                await InternalStartSharingAsync(true);
            }
            catch (Exception e)
            {
                global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Warning, "Unable to start tracking on start", e);
            }
        }

        /// <summary>
        /// Unlike the internal stops, this one caches an empty position for upload. It also drops
        /// the GeolocationEnabledChanged handler, so switching location on later does not restart
        /// sharing.
        /// </summary>
        public void StopSharing()
        {
            InternalStopSharing(true);
            _geolocationService.GeolocationEnabledChanged -= OnGeolocationEnabledChanged;
        }

        private async Task InternalStartSharingAsync(bool redirectUserToSettingsWhenLocationPermissionNotGranted)
        {
            // The rationale is shown only for automatic starts before the first request. For
            // example, the constructor's first start passes false, so this argument is true; a
            // user start passes true, which gives false here and relies on the settings redirect
            // instead. The flag is read here before IsLocationPermissionGranted sets it.
            if (!await IsLocationPermissionGranted(!redirectUserToSettingsWhenLocationPermissionNotGranted && !LocationPermissionRequested))
            {
                if (redirectUserToSettingsWhenLocationPermissionNotGranted)
                {
                    _permissionService.AskToGoToPermissionSettings(_permissionLocationToRequest, ResourcesProvider.GetString("STE_MESSAGE_INFO_SHARE_LOCATION_PERMISSION_RATIONALE"));
                }
                _isSharingLocation = false;
                SharingStarted?.Invoke(this, false);
                return;
            }

            // Unavailable and disabled location raise different alerts; both leave sharing off and
            // report false.
            if (!_geolocationService.IsAvailable)
            {
                await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR_ENABLE_TRACKING"), ResourcesProvider.GetString("STR_ERROR_FEATUREUNAVAILABLE"), ResourcesProvider.GetString("STR_OK"));
                _isSharingLocation = false;
                SharingStarted?.Invoke(this, false);
                return;
            }

            if (!_geolocationService.IsEnabled)
            {
                _isSharingLocation = false;
                await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR_ENABLE_TRACKING"), ResourcesProvider.GetString("STR_ERROR_FEATUREDISABLED"), ResourcesProvider.GetString("STR_OK"));
                SharingStarted?.Invoke(this, false);
                return;
            }

            _isSharingLocation = true;

            _geolocationService.AddListener(this);
            _geolocationService.PositionError += OnCurrentPositionError;
            // Removing the handler before adding it keeps a single GeolocationEnabledChanged
            // subscription when start runs again after an internal stop, which leaves this handler
            // attached.
            _geolocationService.GeolocationEnabledChanged -= OnGeolocationEnabledChanged;
            _geolocationService.GeolocationEnabledChanged += OnGeolocationEnabledChanged;

            SharingStarted?.Invoke(this, true);
        }

        /// <summary>
        /// This method is async void, so callers cannot await it. With resetPosition false there is
        /// no await, and everything runs before it returns. With true, the flag and the false
        /// SharingStarted are set only after the empty position update finishes.
        /// </summary>
        private async void InternalStopSharing(bool resetPosition)
        {
            try
            {
                _geolocationService.RemoveListener(this);
                _geolocationService.PositionError -= OnCurrentPositionError;

                if (resetPosition)
                {
                    // The empty position goes through the same cache-and-debounce path as real
                    // positions, so it reaches the server on the next debounced upload.
                    await UpdateTrackingData(new GeolocationPosition());
                }
            }
            catch (Exception e)
            {
                global::Xamarin.Forms.Application.Current.Trace("Unable to reset position while stopping tracking", e);
            }

            _isSharingLocation = false;

            SharingStarted?.Invoke(this, false);

            global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Debug, "Stop tracking mobile device");
        }

        /// <summary>
        /// Life-cycle steps other than OnResume are ignored. The !_isSharingLocation check stops a
        /// second listener registration when the app resumes with sharing already active.
        /// </summary>
        private void OnAppResumed(AppLifeCycleStep lifeCycleStep)
        {
            if (lifeCycleStep == AppLifeCycleStep.OnResume
                && _geolocationService.IsEnabled
                && _persistentSettingsService.ShareLocationToSecurityCenterEnabled
                && !_isSharingLocation)
            {
                InternalStartSharingAsync(false)
                .OnException(ex =>
                {
                    global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Warning, "Unable to start tracking on app resume", ex);
                })
                .FireAndForget();
            }
        }

        /// <summary>
        /// The flag is set before RequestAsync is awaited, so a second call arriving during the OS
        /// prompt only checks the status instead of prompting again.
        /// </summary>
        private async Task<bool> IsLocationPermissionGranted(bool showPermissionRationale)
        {
            var permission = _permissionService.Permission(_permissionLocationToRequest);

            if (showPermissionRationale)
            {
                permission.WithRationale(ResourcesProvider.GetString("STE_MESSAGE_INFO_SHARE_LOCATION_PERMISSION_RATIONALE"), RationaleTiming.AfterOSPromptIfPermissionDenied);
            }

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

            return permissionStatus == PermissionStatus.Granted;
        }

        private async Task UpdateTrackingData(GeolocationPosition position)
        {
            // The debouncer is triggered only when the cache accepted the position; a false result
            // sends nothing to the server for this position.
            var success = await _cachedMobileApplication.UpdatePosition(position);

            if (success)
            {
                _positionDebouncer.Trigger();
            }
        }

        /// <summary>
        /// Sends the cached application only when the client's enabled features include the given
        /// Guid. When logged on it uses UpdateAsync. Otherwise it pushes directly only after an
        /// inactivity disconnect, with a non-empty token still within TokenValidUntil; in any other
        /// case nothing is sent. A non-OK push becomes an exception that, like every other failure
        /// here, is traced at Debug with its message and swallowed.
        /// </summary>
        private async Task UpdatePositionToServerAsync()
        {
            try
            {
                MobileApplicationEntity cachedApplication = await _cachedMobileApplication.GetApplicationAsync();

                if (_workspaceSecurityCenterClient.FeatureManager.EnabledFeatures.Contains(new Guid("{D552F76C-A4D3-4BAD-B201-F518C61ED55C}")))
                {
                    if (_workspaceSecurityCenterClient.IsLoggedOn)
                    {
                        await _workspaceSecurityCenterClient.UpdateAsync(cachedApplication);
                    }
                    else
                    {
                        LoginInfo latestLogin = _loginHistory.Latest;
                        if (_logonService.HasDisconnectedFromInactivity)
                        {
                            // If Latest is null, IsNullOrEmpty(null) is true, so the expiry check
                            // is never reached and TokenValidUntil is never read on a null value.
                            if (!String.IsNullOrEmpty(latestLogin?.Token) && DateTime.UtcNow < latestLogin.TokenValidUntil)
                            {
                                var info = _workspaceSecurityCenterClient.RegistrationInfo;
                                // The cast requires the injected client to be the concrete
                                // WorkspaceSecurityCenterClient; any other implementation throws
                                // InvalidCastException, which the outer catch traces.
                                var server = ((Lantedor.Workspace.SecurityCenterClient.WorkspaceSecurityCenterClient)_workspaceSecurityCenterClient).ExtractUrlFromDirectory(_workspaceSecurityCenterClient.RedirectedServer, "Mobile");
                                Guid appId = _workspaceSecurityCenterClient.MobileApplicationId;
                                var token = Lantedor.Sdk.Rest.Client.Connection.RestConnection.BuildTokenAuthorizationHeader(_loginHistory.Latest?.Token);
                                var pushResult = await MobileClient.PushOfflineGpsPositionAsync(
                                    server,
                                    appId,
                                    info,
                                    token,
                                    cachedApplication.Latitude,
                                    cachedApplication.Longitude,
                                    cachedApplication.Altitude,
                                    cachedApplication.Speed,
                                    cachedApplication.Heading);
                                if (pushResult.StatusCode != HttpStatusCode.OK)
                                {
                                    throw new Exception(pushResult.ExtractErrorMessage());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) 
            {
                global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Debug, "Unable to update mobile tracking data", e.Message);
            }
        }

        /// <summary>
        /// With sharing enabled, the server's advanced settings override the refresh delay and the
        /// minimum distance, and a missing key leaves the current value. For example, a
        /// TrackingRefreshDelayInSeconds of 30 makes MinimumTimeBeforeUpdateInMS 30000.
        /// </summary>
        private void OnWorkspaceSecurityCenterClientConnected(object source, ConnectedEventArgs e)
        {
            if (_persistentSettingsService.ShareLocationToSecurityCenterEnabled)
            {
                int newRefreshTime;
                if (_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue("TrackingRefreshDelayInSeconds", out newRefreshTime))
                {
                    _trackingRefreshDelay = TimeSpan.FromSeconds(newRefreshTime);
                }

                int newMinDistanceInMeters;
                if(_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue("TrackingRefreshMinDistanceInMeters", out newMinDistanceInMeters))
                {
                    MinimumDistanceBeforeUpdateInMeters = newMinDistanceInMeters;
                }

                // The listener is removed and re-added after the new values are set, so the new
                // registration happens with the updated time and distance.
                if (_isSharingLocation)
                {
                    _geolocationService.RemoveListener(this);
                    _geolocationService.AddListener(this);
                }
            }
            else
            {
                // With sharing disabled, each connection sends an empty position through the
                // cache-and-debounce path.
                UpdateTrackingData(new GeolocationPosition()).FireAndForget();
            }
        }

        /// <summary>
        /// Wrapped in try/catch because an exception from an async void method cannot be caught by
        /// its caller.
        /// </summary>
        private async void OnCurrentPositionChanged(GeolocationPosition position)
        {
            if (position == null)
                return;

            try
            {
                await UpdateTrackingData(position);
            }
            catch (Exception e)
            {
                global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Debug, "An error has occurred after current position changed", e, this);
            }
        }

        /// <summary>
        /// Switching location on restarts sharing if the setting allows it. Switching it off stops
        /// sharing without sending an empty position and keeps this handler attached for the next
        /// change.
        /// </summary>
        private void OnGeolocationEnabledChanged(object sender, bool geolocationEnabled)
        {
            if (geolocationEnabled)
            {
                if (_persistentSettingsService.ShareLocationToSecurityCenterEnabled)
                {
                    InternalStartSharingAsync(false)
                    .OnException(exc =>
                    {
                        global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Debug, "An error has occurred trying to start sharing location after Location was enabled on the device", exc, this);
                    })
                    .FireAndForget();
                }
            }
            else
            {
                InternalStopSharing(false);
            }
        }

        private void OnCurrentPositionError(object sender, GeolocationError error)
        {
            global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Debug, "ShareLocationService position error", error.ToString());

            // A stop with false has no await, so the listener and the PositionError handler are
            // removed before the restart adds them again, which keeps one of each.
            InternalStopSharing(false);

            InternalStartSharingAsync(false)
                .OnException(ex =>
                {
                    global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Warning, "Unable to restart tracking", ex);
                })
                .FireAndForget();
        }
    }
}
