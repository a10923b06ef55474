/*
 * Runs a live-streaming camera page. It starts camera capture, then works out which aspect ratios,
 * resolutions and frame rates to offer from the camera's supported resolutions, capped by limits
 * from the role's mobile video config for Wi-Fi or cellular, and saves each accepted choice to
 * persistent settings. Camera service events feed UpdateState, and the change to IsRecording
 * starts or stops a one-second timer, a stopwatch and camera-deletion detection. The timer and the
 * elapsed recording time are static, so one recording keeps its cap even when a new view model is
 * created. Connectivity changes recompute every setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    public sealed class LiveStreamPageViewModel : PageViewModelBase
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly ICameraService _cameraService;
        private readonly IToastMessageService _toastMessageService;
        /// <summary>
        /// Static, so all instances share one timer. The constructor disposes any earlier timer
        /// before it creates a one-second one, and Destroy keeps the timer alive while a recording
        /// continues.
        /// </summary>
        private static System.Timers.Timer _recordingTimer;
        /// <summary>
        /// Used as the cap until FetchLiveStreamingLimits reads the role config. Every resolution
        /// filter keeps only entries that are &lt;= this value.
        /// </summary>
        private Resolution _maxResolution = new Resolution(240, 320);
        /// <summary>
        /// SupportedFrameRates is built as 1 through this value, so the default 8 offers [1..8].
        /// </summary>
        private int _maxFps = 8;
        private readonly Stopwatch _timeStreamingStopwatch = new Stopwatch();
        private readonly Stopwatch _timeConnectingStopwatch = new Stopwatch();
        private readonly IConnectivityService _connectivityService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IEntityCacheTask _entityCache;
        /// <summary>
        /// Set only while ForceUiUpdateAspectRatio toggles the value, so that OnAspectRatioChanged
        /// neither saves nor reverts the temporary values.
        /// </summary>
        private bool _ignoreChange;
        /// <summary>
        /// Deserialized once on the first successful fetch. Later connectivity changes reuse it and
        /// only switch between its Wi-Fi and cellular limits.
        /// </summary>
        private Interface.Configuration.MobileVideoConfig _videoConfigFromRole;
        /// <summary>
        /// In milliseconds. A Connecting phase longer than this is sent as a performance trace.
        /// </summary>
        private const int ConnectingTraceThreshold = 2000;
        /// <summary>
        /// Static, set by OnNavigatedTo and OnNavigatedFrom. The timer handler reads it to decide
        /// whether it must dispose the shared timer itself.
        /// </summary>
        private static bool _pageIsVisible;

        private AspectRatio _aspectRatio;
        public AspectRatio AspectRatio
        {
            get => _aspectRatio;
            // OnAspectRatioChanged accepts the value only if SupportedAspectRatios offers it, and
            // otherwise restores the saved ratio.
            set => SetProperty(ref _aspectRatio, value, OnAspectRatioChanged);
        }

        private bool _canRecord = true;
        public bool CanRecord
        {
            get => _canRecord;
            // ToggleRecordingCommand uses this as its can-execute predicate.
            private set => SetProperty(ref _canRecord, value);
        }

        private int _frameRate;
        public int FrameRate
        {
            get => _frameRate;
            set => SetProperty(ref _frameRate, value, OnFrameRateChanged);
        }

        private bool _supportsSwitchCameras;
        public bool SupportsSwitchCameras
        {
            get => _supportsSwitchCameras;
            private set => SetProperty(ref _supportsSwitchCameras, value);
        }

        private bool _isFlashlight;
        public bool IsFlashlight
        {
            get => _isFlashlight;
            private set => SetProperty(ref _isFlashlight, value);
        }

        private bool _isRecording;
        public bool IsRecording
        {
            get => _isRecording;
            // The change callback, OnIsRecordingChanged, drives the recording timer, the streaming
            // stopwatch and deletion detection.
            private set => SetProperty(ref _isRecording, value, OnIsRecordingChanged);
        }

        private CameraState _state;
        public CameraState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        private string _error;
        public string Error
        {
            get => _error;
            set => SetProperty(ref _error, value);
        }

        private bool _showCameraSettings;
        public bool ShowCameraSettings
        {
            get => _showCameraSettings;
            private set => SetProperty(ref _showCameraSettings, value);
        }

        private bool _showStats;
        public bool ShowStats
        {
            get => _showStats;
            set => SetProperty(ref _showStats, value);
        }

        private List<string> _supportedAspectRatios = new List<string>();
        public List<string> SupportedAspectRatios
        {
            get => _supportedAspectRatios;
            private set => SetProperty(ref _supportedAspectRatios, value);
        }

        private List<Resolution> _supportedResolutionsByAspectRatio;
        public List<Resolution> SupportedResolutionsByAspectRatio
        {
            get => _supportedResolutionsByAspectRatio;
            private set => SetProperty(ref _supportedResolutionsByAspectRatio, value);
        }

        private List<int> _supportedFrameRates;
        public List<int> SupportedFrameRates
        {
            get => _supportedFrameRates;
            private set => SetProperty(ref _supportedFrameRates, value);
        }

        private bool _supportsFlashlight;
        public bool SupportsFlashlight
        {
            get => _supportsFlashlight;
            private set => SetProperty(ref _supportsFlashlight, value);
        }

        private VideoStats _videoStats;
        public VideoStats VideoStats
        {
            get => _videoStats;
            private set => SetProperty(ref _videoStats, value);
        }

        private TimeSpan _maxRecordingTime;
        public TimeSpan MaxRecordingTime
        {
            get => _maxRecordingTime;
            set => SetProperty(ref _maxRecordingTime, value);
        }

        private Resolution _resolution;
        public Resolution Resolution
        {
            get => _resolution;
            set => SetProperty(ref _resolution, value, OnResolutionChanged);
        }

        /// <summary>
        /// Static, so the elapsed count outlives a view model that is destroyed while recording.
        /// StopRecordingTimer puts it back to zero.
        /// </summary>
        private static TimeSpan _recordingTimeElapsed = TimeSpan.Zero;
        public TimeSpan RecordingTimeElapsed
        {
            get => _recordingTimeElapsed;
            set => SetProperty(ref _recordingTimeElapsed, value);
        }

        public ActionCommand DoneCommand { get; }

        public ActionCommand CameraSettingsCommand { get; }

        public ActionCommand SwitchCameraCommand { get; }

        public ActionCommand ToggleFlashlightCommand { get; }

        public ActionCommand ToggleRecordingCommand { get; }

        private IVideoSource _videoSource;
        public IVideoSource VideoSource
        {
            get => _videoSource;
            set => SetProperty(ref _videoSource, value);
        }

        public override bool SupportsLandscape => true;

        public LiveStreamPageViewModel(INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            ICameraService cameraService,
            IToastMessageService toastMessageService,
            IConnectivityService connectivityService,
            IPersistentSettingsService persistentSettingsService)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _cameraService = cameraService;
            _toastMessageService = toastMessageService;
            _connectivityService = connectivityService;
            _persistentSettingsService = persistentSettingsService;
            // OnIsRecordingChanged uses this monitor to detect that the streamed camera entity was
            // removed, and Destroy disposes it.
            _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor(1000, 10 * 1000);
            _connectivityService.ConnectivityModified += OnConnectivityModified;

            //read initial persistent settings
            ReadInitialPersistentSettings();

            cameraService?.Initialize(scClient);

            _cameraService.StateChanged += OnCameraServiceStateChanged;
            _cameraService.FlashlightChanged += OnCameraServiceFlashlightChanged;

            // The supported settings depend on SupportedResolutions, so they are computed only
            // after capture start finishes. The continuation runs whether that start succeeded or
            // faulted.
            _cameraService.StartCameraCaptureAsync().ContinueWith(task => UpdateSupportedCameraSettings());

            VideoSource = _cameraService;
            VideoStats = _cameraService.VideoStats;
            VideoSource = _cameraService;
            SupportsSwitchCameras = _cameraService.SupportsSwitchCameras;
            // Copies the camera's current flashlight, recording and state values so that the
            // bindings start out in sync.
            UpdateState();

            DoneCommand = new ActionCommand(OnCommandDoneExecute);
            CameraSettingsCommand = new ActionCommand(OnCameraSettingsCommandExecute);
            SwitchCameraCommand = new ActionCommand(OnCommandSwitchCameraExecute);
            ToggleFlashlightCommand = new ActionCommand(OnCommandToggleFlashlightExecute);
            // The record button is enabled only while CanRecord is true, which
            // UpdateRecordingAvailability and the deletion callback control.
            ToggleRecordingCommand = new ActionCommand(OnCommandToggleRecordingExecute, () => CanRecord);

            // Disposing the shared timer stops one left running by an earlier instance before it
            // is replaced.
            if(_recordingTimer != null)
            {
                DisposeRecordingTimer();
            }
            // Created but not started. OnIsRecordingChanged starts it, and so does OnNavigatedTo
            // when a recording is already in progress.
            _recordingTimer = new System.Timers.Timer(1000);
            _recordingTimer.Elapsed += OnRecordingTimerElapsed;
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            _pageIsVisible = false;
            if(_cameraService != null)
            {
                // Capture does not resume on wake while the page is hidden. OnNavigatedTo turns
                // this back on.
                _cameraService.ResumeCaptureOnWake = false;
            }
            
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            //read configuration setting
            var videoStreamingSetting = await _workspaceSecurityCenterClient.FeatureManager.GetFeature(Interface.Configuration.KnownFeatures.MobileVideoStreamingId);
            // Without a server-specific config, MaxRecordingTime keeps its current value.
            // MaxSequenceLength is read as milliseconds, so 60000 gives a one-minute cap.
            if (!string.IsNullOrEmpty(videoStreamingSetting.ServerSpecificConfig))
            {
                var videoConfigFromServer = JsonConvert.DeserializeObject<Interface.Configuration.MobileVideoStreamingConfig>(videoStreamingSetting.ServerSpecificConfig);
                MaxRecordingTime = TimeSpan.FromMilliseconds(videoConfigFromServer.MaxSequenceLength);
            }

              
            if (_cameraService != null)
            {
                _cameraService.ResumeCaptureOnWake = true;
                // A recording may have continued while the page was away, so the timer is
                // restarted to keep enforcing the cap.
                if (_cameraService.IsRecording)
                {
                    _recordingTimer.Start();
                }
            }
            // Set only after the awaited feature fetch, so a timer tick during that fetch still
            // counts the page as hidden.
            _pageIsVisible = true;
        }
        
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. Each tick adds one second,
        /// and the comparison is strict: with a 60 s cap, tick 61 makes the elapsed time 61 s, and
        /// only then is recording stopped.
        /// </summary>
        private void OnRecordingTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                RecordingTimeElapsed += TimeSpan.FromSeconds(1);
                if (RecordingTimeElapsed > MaxRecordingTime)
                {
                    // The timer is not stopped here while the page is visible. It stops once
                    // recording is seen to end and OnIsRecordingChanged calls StopRecordingTimer.
                    _cameraService.StopRecording();
                    // Destroy skips disposing the timer while recording, so a hidden page's timer
                    // is disposed here once the cap has stopped the recording.
                    if (!_pageIsVisible)
                    {
                        //page is not in the user's view anymore, this was running since the app was in the background
                        DisposeRecordingTimer();
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are caught here so they are not raised out of the timer callback.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// On any failure, such as a missing config or a deserialization error, the earlier _maxFps
        /// and _maxResolution stay in effect and only a trace is written.
        /// </summary>
        private async Task FetchLiveStreamingLimits()
        {
            try
            {
                if (_videoConfigFromRole == null)
                {
                    //read configuration setting
                    var videoSetting = await _workspaceSecurityCenterClient.FeatureManager.GetFeature(Interface.Configuration.KnownFeatures.MobileVideoId);
                    _videoConfigFromRole = JsonConvert.DeserializeObject<Interface.Configuration.MobileVideoConfig>(videoSetting.SpecificConfig);
                }

                // Any connection that is not Wi-Fi uses the cellular limits.
                var config = _connectivityService.IsWifi ? _videoConfigFromRole.WifiConfig : _videoConfigFromRole.CellularConfig;

                _maxFps = config.Fps;
                _maxResolution = new Resolution(config.ResolutionWidth, config.ResolutionHeigth);
                // On Android, if no camera resolution fits under the role cap, the cap becomes the
                // list's last entry, so at least one resolution can still be offered.
                if(CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android && _cameraService?.SupportedResolutions?.Any(res=> res <= _maxResolution) == false)
                {
                    _maxResolution = _cameraService.SupportedResolutions.LastOrDefault();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error while fetching live stream limits from role", e);
            }
        }

        /// <summary>
        /// The order matters. Limits come first, aspect ratios next (this may change AspectRatio),
        /// then resolutions filtered by that ratio, then record availability. The constructor
        /// continuation and every connectivity change call this.
        /// </summary>
        private async Task UpdateSupportedCameraSettings()
        {
            await FetchLiveStreamingLimits();
            UpdateSupportedAspectRatios();
            UpdateSupportedFpsAndResolutions();
            UpdateRecordingAvailability();

            // Empty lists are only traced. The UI then shows empty pickers and no error.
            if (SupportedAspectRatios.Count == 0 ||
                SupportedResolutionsByAspectRatio == null || SupportedResolutionsByAspectRatio.Count == 0 ||
                SupportedFrameRates.Count == 0)
            {
                Application.Current.Trace("Error", "Live stream error while validating settings", $"{Environment.NewLine}AspectRatios: {SupportedAspectRatios.Count}" 
                    + $"{Environment.NewLine}Resolutions: {SupportedResolutionsByAspectRatio?.Count ?? 0}"
                    + $"{Environment.NewLine}FrameRates: {SupportedFrameRates.Count}");

            }
        }

        /// <summary>
        /// Cellular data without the user's permission disables recording and shows an error. Any
        /// other connection clears the error and enables recording again.
        /// </summary>
        private void UpdateRecordingAvailability()
        {
            if(_connectivityService.IsCellular && !_persistentSettingsService.AllowCellularData)
            {
                // Stops only the elapsed-time timer and resets its count. It does not call the
                // camera's StopRecording.
                StopRecordingTimer();
                Error = ResourcesProvider.GetString("STR_ERROR_VIDEOOVERCELLULAR");
                CanRecord = false;
            }
            else
            {
                Error = string.Empty;
                CanRecord = true;
            }
             
        }

        /// <summary>
        /// Offers a ratio when at least one supported resolution within the cap has a ratio within
        /// 0.1 of its value. A resolution with ratio 0.66 is 0.09 from 0.75 and 0.0975 from 0.5625,
        /// so it makes both 4:3 and 16:9 available.
        /// </summary>
        private void UpdateSupportedAspectRatios()
        {
            if (_cameraService == null)
            {
                Application.Current.Trace("Error", "Live stream error while updating supported aspect ratios", "camera service is not initialized");
                return;
            }
            // Capture may not have filled the list yet. In that case the current ratios are left
            // unchanged.
            if (_cameraService.SupportedResolutions == null)
            {
                Application.Current.Trace("Error", "Live stream error while updating supported aspect ratios", "camera service did not fetch the supported resolutions");
                return;
            }

            var aspectRatios = new List<string>();

            if (_cameraService.SupportedResolutions.Any(res => Math.Abs(res.AspectRatio - 0.75) < 0.1 && res <= _maxResolution))
            {
                aspectRatios.Add(AspectRatio.Ratio_4_3.ToDescription());
            }

            if (_cameraService.SupportedResolutions.Any(res => Math.Abs(res.AspectRatio - 0.5625) < 0.1 && res <= _maxResolution))
            {
                aspectRatios.Add(AspectRatio.Ratio_16_9.ToDescription());
            }

            if (_cameraService.SupportedResolutions.Any(res => Math.Abs(res.AspectRatio - 1.0) < 0.1 && res <= _maxResolution))
            {
                aspectRatios.Add(AspectRatio.Ratio_1_1.ToDescription());
            }

            // The list is always in the order 4:3, 16:9, 1:1. When the current ratio drops out,
            // the first entry is used as the fallback.
            SupportedAspectRatios = aspectRatios;

            if (SupportedAspectRatios.Count == 0)
            {
                Application.Current.Trace("Error", "Live stream error while updating supported aspect ratios", "Could not find any supported Aspect Ratios");
            }

            // Switches to the first offered ratio when the current one is not offered. If nothing
            // is offered, DefaultIfEmpty falls back to 4:3.
            if (SupportedAspectRatios.All(ratio => ratio != AspectRatio.ToDescription()))
            {
                var firstSupported = SupportedAspectRatios.FirstOrDefault();
                AspectRatio = Enum.GetValues(typeof(AspectRatio)).Cast<AspectRatio>()
                    .Where(r => r.ToDescription() == firstSupported)
                    .DefaultIfEmpty(AspectRatio.Ratio_4_3).First();
            }
        }

        /// <summary>
        /// This updates the UI of the picker to select an aspect ratio woithout actually setting the value and that would cause a recursion
        /// </summary>
        private void ForceUiUpdateAspectRatio()
        {
            // Runs on the main thread because picker bindings listen to these change
            // notifications.
            Device.BeginInvokeOnMainThread(() =>
            {
                var currentRatio = AspectRatio;
                _ignoreChange = true;
                // Picks a temporary value that differs from the current one, so that both
                // assignments raise a change and the picker redraws.
                if(AspectRatio == AspectRatio.Ratio_4_3 || AspectRatio == AspectRatio.Ratio_16_9)
                {
                    AspectRatio = AspectRatio.Ratio_1_1;
                }
                else
                {
                    AspectRatio = AspectRatio.Ratio_4_3;
                }
                // Restoring the original value leaves the stored and saved ratio unchanged once
                // _ignoreChange is cleared.
                AspectRatio = currentRatio;
                _ignoreChange = false;
            });
        }

        private void UpdateSupportedFpsAndResolutions()
        {
            // Produces 1 through _maxFps: a role limit of 15 gives [1..15], and zero gives an
            // empty list.
            SupportedFrameRates = Enumerable.Range(1, _maxFps).ToList();

            // On Android, every supported resolution under the cap is listed, whatever its ratio.
            // Other platforms list only resolutions close to the current AspectRatio.
            SupportedResolutionsByAspectRatio = CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android ? _cameraService?.SupportedResolutions?.Where(res => res <= _maxResolution).ToList() : FilterResolutionsByAspectRatio(AspectRatio);
            if (SupportedResolutionsByAspectRatio == null || SupportedResolutionsByAspectRatio.Count == 0)
            {
                Application.Current.Trace("Error", "Live stream error while updating supported resolutions", $"No supported resolutions found for aspect ratio {AspectRatio}");
                return;
            }

            // A current resolution that is no longer offered is replaced by the last entry, which
            // also runs OnResolutionChanged and saves it.
            if (SupportedResolutionsByAspectRatio.All(res => res != Resolution))
            {
                Resolution = SupportedResolutionsByAspectRatio.LastOrDefault();
            }

            // A frame rate above the new limit falls back to the first entry, which is 1.
            if (SupportedFrameRates.All(rate => rate != FrameRate))
            {
                FrameRate = SupportedFrameRates.FirstOrDefault();
            }
        }

        /// <summary>
        /// Maps the enum to a ratio: 4:3 is 0.75, 16:9 is 0.5625 and 1:1 is 1.0. It keeps
        /// resolutions within 0.1 of that ratio and within the cap, and returns null when the
        /// camera service or its list is null.
        /// </summary>
        private List<Resolution> FilterResolutionsByAspectRatio(AspectRatio aspectRatio)
        {
            double ratio = 0;
            switch (aspectRatio)
            {
                case Lantedor.Mobile.Interfaces.Services.AspectRatio.Ratio_4_3:
                {
                    ratio = 0.75;
                    break;
                }
                case Lantedor.Mobile.Interfaces.Services.AspectRatio.Ratio_16_9:
                {
                    ratio = 0.5625;
                    break;
                }
                case Lantedor.Mobile.Interfaces.Services.AspectRatio.Ratio_1_1:
                {
                    ratio = 1.0;
                    break;
                }
            }

            return _cameraService?.SupportedResolutions?.Where(res => Math.Abs(res.AspectRatio - ratio) < 0.1 && res <= _maxResolution).ToList();
        }

        /// <summary>
        /// Called from timer, event and background paths, so the reset of the bound property is
        /// posted to the main thread.
        /// </summary>
        private void StopRecordingTimer()
        {
            _recordingTimer?.Stop();
            Device.BeginInvokeOnMainThread(()=>RecordingTimeElapsed = TimeSpan.Zero);
        }

        /// <summary>
        /// Event handlers run this through DeviceHelper.SafeBeginInvoke, so the bound properties
        /// change on the UI thread.
        /// </summary>
        private void UpdateState()
        {
            if (_cameraService != null)
            {
                IsFlashlight = _cameraService.IsFlashlight;
                // A recording only counts while the camera reports Recording. The stopwatch and timer
                // follow this derived value, not the raw IsRecording.
                IsRecording = _cameraService.IsRecording && _cameraService.State == CameraState.Recording;

                State = _cameraService.State;

                SupportsFlashlight = _cameraService.SupportsFlashlight;
            }
        }

        /// <summary>
        /// async void, because it is a property-change callback, so every failure must end in its
        /// catch. Without an entity cache or a known camera id, it only stops the timer.
        /// </summary>
        private async void OnIsRecordingChanged()
        {
            if (_entityCache == null || _cameraService == null || _cameraService.GetCameraId() == Guid.Empty)
            {
                StopRecordingTimer();
                return;
            }

            try
            {
                if (IsRecording)
                {
                    // The stopwatch measures one streaming session, and its total is traced when
                    // IsRecording turns false.
                    _timeStreamingStopwatch.Restart();
                    _recordingTimer.Start();
                    // The callback fires for a removed entity. On a match with the current camera
                    // it stops the timer and recording, disables the record button with a toast on
                    // the UI thread and clears detections. Five seconds later it re-runs
                    // UpdateRecordingAvailability, which enables recording again unless the
                    // cellular rule blocks it.
                    await _entityCache.DetectEntityRemovedAsync(_cameraService.GetCameraId(), async id =>
                        {
                            if (id == _cameraService.GetCameraId())
                            {
                                StopRecordingTimer();
                                Device.BeginInvokeOnMainThread(()=>
                                {
                                    CanRecord = false;
                                    _toastMessageService.DisplayLongToast(ResourcesProvider.GetString("STE_MESSAGE_ERROR_STREAM_CAMERA_DELETED"));
                                });
                               
                                _cameraService.StopRecording();
                                await _entityCache.ClearAllDetectionAsync(id);
                                Task.Delay(5000).ContinueWith(task => Device.BeginInvokeOnMainThread(()=>UpdateRecordingAvailability()))
                                    .OnException(e => Application.Current.Trace("Error while re-enabling live stream button", e))
                                    .FireAndForget();
                            }
                        });
                }
                else
                {
                    // The trace records the session length together with the resolution and frame
                    // rate in use.
                    _timeStreamingStopwatch.Stop();

                    var properties = TraceHelper.GetPropertiesWithTime(_timeStreamingStopwatch.ElapsedMilliseconds);
                    properties.Add("Resolution", Resolution.ToString());
                    properties.Add("Frame Rate", FrameRate.ToString(CultureInfo.InvariantCulture));
                    Application.Current.TracePerformance("Time Spent Live Streaming", properties);
                    StopRecordingTimer();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace($"error on recording changed for camera {_cameraService?.GetCameraId()}", e);
            }
        }

        /// <summary>
        /// Maps the error code of a failed start-recording response to a localized message. Unknown
        /// or null codes get the generic message.
        /// </summary>
        string GetStringFromError(string error)
        {
            switch (error)
            {
                case "LicenseError":
                    return ResourcesProvider.GetString("STR_REFUSED_BY_LICENSE");
                case "ArchiverUnavailable":
                    return ResourcesProvider.GetString("STE_MESSAGE_ERROR_ENROLL_NO_ARCHIVER_AVAILALBLE");
                case "CameraHttpServerFailure":
                    return ResourcesProvider.GetString("STE_MESSAGE_ERROR_ENROLL_UNABLE_START_SERVER");
                case "PortUnavailable":
                    return ResourcesProvider.GetString("STE_MESSAGE_ERROR_ENROLL_NO_PORT_AVAILABLE");
            }

            return ResourcesProvider.GetString("STE_MESSAGE_ERROR_ENROLL_GENERIC");
        }

        private void ReadInitialPersistentSettings()
        {
            _aspectRatio = _persistentSettingsService.LiveStreamAspectRatio;
            _frameRate = _persistentSettingsService.LiveStreamFrameRate;
            _resolution = _persistentSettingsService.LiveStreamResolution;
        }

        private void OnCommandDoneExecute()
        {
            try
            {
                // FireAndForget does not await, so this catch handles only exceptions thrown
                // synchronously while navigation starts.
                NavigationService.GoBackAsync(null, true)
                    .FireAndForget();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while navigating", ex, this);
            }
        }

        private void OnCameraSettingsCommandExecute()
        {
            ShowCameraSettings = !ShowCameraSettings;
        }

        private async void OnCommandSwitchCameraExecute()
        {
            try
            {
                await _cameraService.SwitchCameraAsync();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while executing action", ex, this);
                _toastMessageService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        private async void OnCommandToggleFlashlightExecute()
        {
            try
            {
                await _cameraService.ToggleFlashlightAsync();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while executing action", ex, this);
                _toastMessageService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        private async void OnCommandToggleRecordingExecute()
        {
            try
            {
                // Decides on the camera service's own IsRecording flag, not on the derived
                // IsRecording property of this view model.
                if (!_cameraService.IsRecording)
                {
                    var response = await _cameraService.StartRecordingAsync();
                    if (!response.Success)
                    {
                        _toastMessageService.DisplayLongToast(GetStringFromError(response.Error));
                    }
                }
                else
                {
                    _cameraService.StopRecording();
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while executing action", ex, this);
                _toastMessageService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        /// <summary>
        /// Recomputes limits and offered settings, because the Wi-Fi and cellular configs carry
        /// different caps and cellular can disable recording.
        /// </summary>
        private async void OnConnectivityModified(object sender, ConnectivityModifiedEventArgs e)
        {
            await UpdateSupportedCameraSettings();
        }

        /// <summary>
        /// Saves the ratio only when it is offered and then refilters resolutions by it. Any other
        /// value reverts to the saved ratio, whose setter runs this check again.
        /// </summary>
        private void OnAspectRatioChanged()
        {
            if (_ignoreChange)
                return;

            if (SupportedAspectRatios.Any(ratio => ratio == AspectRatio.ToDescription()))
            {
                _persistentSettingsService.LiveStreamAspectRatio = AspectRatio;
                // On Android this replaces the unfiltered list from
                // UpdateSupportedFpsAndResolutions with one filtered by ratio.
                SupportedResolutionsByAspectRatio = FilterResolutionsByAspectRatio(AspectRatio);
                if (SupportedResolutionsByAspectRatio.All(x => x != Resolution))
                {
                    Resolution = SupportedResolutionsByAspectRatio.LastOrDefault();
                }
            }
            else
                AspectRatio = _persistentSettingsService.LiveStreamAspectRatio;
        }

        /// <summary>
        /// Requires SupportedResolutionsByAspectRatio to be non-null. A value it does not offer
        /// reverts to the saved resolution.
        /// </summary>
        private void OnResolutionChanged()
        {
            if (SupportedResolutionsByAspectRatio.Any(x => x == Resolution))
            {
                _persistentSettingsService.LiveStreamResolution = Resolution;
            }
            else
            {
                Resolution = _persistentSettingsService.LiveStreamResolution;
            }
        }

        /// <summary>
        /// Saves only frame rates inside 1 through _maxFps. A value outside that range reverts to
        /// the saved frame rate.
        /// </summary>
        private void OnFrameRateChanged()
        {
            if (SupportedFrameRates.Any(x => x == FrameRate))
            {
                _persistentSettingsService.LiveStreamFrameRate = FrameRate;
            }
            else
            {
                FrameRate = _persistentSettingsService.LiveStreamFrameRate;
            }
        }

        private void OnCameraServiceFlashlightChanged(object sender, EventArgs e)
        {
            DeviceHelper.SafeBeginInvoke(UpdateState);
        }

        /// <summary>
        /// Entering Connecting restarts the stopwatch, and any later state stops it. Connecting to
        /// Streaming after 3500 ms is traced, while a 1500 ms connect is not.
        /// </summary>
        private void OnCameraServiceStateChanged(object sender, CameraStateEventArgs e)
        {
            DeviceHelper.SafeBeginInvoke(UpdateState);

            if (e.NewState == CameraState.Connecting)
            {
                _timeConnectingStopwatch.Restart();
            }
            else if (_timeConnectingStopwatch.IsRunning)
            {
                _timeConnectingStopwatch.Stop();

                if (_timeConnectingStopwatch.ElapsedMilliseconds > ConnectingTraceThreshold)
                {
                    Application.Current.TracePerformance("Live Stream Connecting", TraceHelper.GetPropertiesWithTime(_timeConnectingStopwatch.ElapsedMilliseconds));
                }
            }
        }

        /// <summary>
        /// Capture stops and the timer is disposed only when no recording is running. While
        /// recording, the shared timer keeps enforcing MaxRecordingTime, and its handler disposes
        /// it because the page is no longer visible.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);

            _connectivityService.ConnectivityModified -= OnConnectivityModified;
            _connectivityService.Dispose();

            if (_cameraService != null)
            {
                _cameraService.StateChanged -= OnCameraServiceStateChanged;
                _cameraService.FlashlightChanged -= OnCameraServiceFlashlightChanged;

                if (!_cameraService.IsRecording)
                {
                    _cameraService.StopCameraCapture();
                    DisposeRecordingTimer();
                }
            }
            else
            {
                DisposeRecordingTimer();
            }

            _entityCache?.Dispose();
        }

        /// <summary>
        /// The null check makes repeated calls harmless. Clearing the static field lets the next
        /// constructor create a fresh timer.
        /// </summary>
        private void DisposeRecordingTimer()
        {
            if(_recordingTimer != null)
            {
                _recordingTimer.Elapsed -= OnRecordingTimerElapsed;
                _recordingTimer.Dispose();
                _recordingTimer = null;
            }
        }
    }
}
