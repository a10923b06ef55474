/*
 * Serves as the shared base for video player page view models. It builds a list of player options
 * (bookmark, debug info, snapshot and recording) and hands it to the player controls as soon as
 * they are assigned. It keeps the options' availability and labels in step with camera, recorder
 * and orientation state. Subclasses supply the cameras through RequestCamerasFromNavigation, the
 * command bodies and the capability flags, and attach a recorder through SetVideoRecorder. A
 * stopwatch measures visible time on the page for a performance trace, and Destroy removes the
 * recorder, event aggregator and controls subscriptions.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Icons = Lantedor.Enums.Icons;
using Lantedor.Mobile.Windows.Controls;

namespace Lantedor.Mobile.Video.Pages
{
    [PrivilegeUsage("{E8BB6484-F28C-4918-A4CB-9C18ACB93D0C}")]
    public abstract class BaseVideoPlayerPageViewModel : PageViewModelBase
    {
        #region Fields

        private readonly IWorkspaceSecurityCenterClient _scClient;
        /// <summary>
        /// Started in OnNavigatedTo and OnResume and stopped in OnSleep and OnNavigatedFrom. Start
        /// resumes the count without resetting it, so time spent asleep is left out of the traced
        /// total.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Stays null until SetVideoRecorder receives a non-null recorder; its events drive
        /// _recordingOption.
        /// </summary>
        private IVideoRecorder _videoRecorder;
        /// <summary>
        /// Its label is computed from IsRecording, so the same entry reads as start or stop; its
        /// CanUse comes from the recorder and CanUseRecordingOption.
        /// </summary>
        private RecordVideoPlayerOption _recordingOption = new RecordVideoPlayerOption();
        protected readonly IToastMessageService ToastService;

        /// <summary>
        /// The Command is assigned in the constructor, and CanUse is recomputed by
        /// ReevaluateCanUseAddBookmarkCommand. ShowAsControl starts true and
        /// OnDeviceDisplayInfoChanged can only keep it true.
        /// </summary>
        protected VideoPlayerOptionModel AddBookmarkOption = new VideoPlayerOptionModel
        {
            Name = ResourcesProvider.GetString("STR_BOOKMARK_ADD"),
            ShowAsControl = true,
            Icon = Icons.Bookmark.GetIcon()
        };

        /// <summary>
        /// Never marked ShowAsControl, so it appears only among the extra options; the constructor
        /// sets CanUse from a privilege check.
        /// </summary>
        protected VideoPlayerOptionModel DebugInfoOption = new VideoPlayerOptionModel
        {
            Name = ResourcesProvider.GetString("STR_DEBUG_INFO")
        };

        /// <summary>
        /// ShowAsControl is overwritten in the constructor and on every display change to follow
        /// IsLandscape.
        /// </summary>
        protected VideoPlayerOptionModel TakeSnapshotOption = new VideoPlayerOptionModel
        {
            Name = ResourcesProvider.GetString("STR_TAKE_SNAPSHOT"),
            ShowAsControl = true,
            Icon = Icons.Snapshot.GetIcon()
        };

        private bool _isSnapshotStarted;
        private bool _isTopBarVisible = true;
        private bool _isFullscreen;
        private IVideoPlayerControlsViewModel _playerControlsViewModel;
        /// <summary>
        /// Together with CanTakeSnapshot and CanAddBookmark, this decides whether the snapshot and
        /// bookmark options can be used.
        /// </summary>
        private bool _isACameraRunning;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Appended to "Time Spent On " to name the performance trace sent in OnNavigatedFrom.
        /// </summary>
        protected abstract string PageNameForTrace { get; }

        /// <summary>
        /// Combined with the recorder's CanManuallyRecord; both must be true before the recording
        /// option can be used.
        /// </summary>
        protected abstract bool CanUseRecordingOption { get; }

        public ActionCommand GoBackCommand { get; set; }

        public bool IsSnapshotStarted
        {
            get => _isSnapshotStarted;
            set => SetProperty(ref _isSnapshotStarted, value);
        }

        public bool IsTopBarVisible
        {
            get => _isTopBarVisible;
            set => SetProperty(ref _isTopBarVisible, value);
        }

        public bool IsFullscreen
        {
            get => _isFullscreen;
            // Entering fullscreen hides both the player controls and the top bar, and leaving it
            // shows both again. PlayerControls must already be set when this runs, because the
            // callback dereferences it.
            set => SetProperty(ref _isFullscreen, value, () =>
            {
                PlayerControls.AreControlsVisible = !_isFullscreen;
                IsTopBarVisible = !_isFullscreen;
            });
        }

        public IVideoPlayerControlsViewModel PlayerControls
        {
            get => _playerControlsViewModel;
            // Assigning controls runs OnPlayerControlsSet, which subscribes to them and pushes the
            // option list and current recording state.
            set => SetProperty(ref _playerControlsViewModel, value, OnPlayerControlsSet);
        }

        public bool IsACameraRunning
        {
            get => _isACameraRunning;
            // A change re-runs both availability checks, because snapshot and bookmark need a
            // running camera.
            set => SetProperty(ref _isACameraRunning, value, OnIsACameraRunningChanged);
        }

        public override bool SupportsLandscape => true;

        #endregion Properties
        #region Constructors

        /// <summary>
        /// The toast service is kept for subclasses. The event aggregator subscription is made at
        /// the end, once the commands exist.
        /// </summary>
        protected BaseVideoPlayerPageViewModel(IWorkspaceSecurityCenterClient scClient, INavigationService navigationService, IToastMessageService toastService, IEventAggregator eventAggregator) : base(navigationService)
        {
            ToastService = toastService;
            _scClient = scClient;
            _eventAggregator = eventAggregator;
            GoBackCommand = new ActionCommand(ExecuteGoBackCommand);
            AddBookmarkOption.Command = new ActionCommand(ExecuteAddBookmarkCommand);
            TakeSnapshotOption.Command = new ActionCommand(ExecuteTakeSnapshotCommand);
            // The snapshot button starts as an on-screen control only when the page opens in
            // landscape.
            TakeSnapshotOption.ShowAsControl = IsLandscape;
            DebugInfoOption.Command = new ActionCommand(ExecuteDebugInfoCommand);
            // The debug info option is usable only if the user's granted privileges contain the
            // same identifier that the class's PrivilegeUsage attribute declares.
            DebugInfoOption.CanUse = _scClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{E8BB6484-F28C-4918-A4CB-9C18ACB93D0C}"));
            _recordingOption.Command = new ActionCommand(ToggleRecording);
            SubscribeEventAggregator();
        }

        #endregion Constructors

        #region Methods

        #region Lifecycle

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            // Runs after the base initialization, so the subclass loads cameras with the base
            // state already set up.
            await RequestCamerasFromNavigation(parameters);
        }

        protected abstract Task RequestCamerasFromNavigation(NavigationParameters navParameters);

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            _stopwatch.Start();
            await base.OnNavigatedTo(parameters);
            // Keeps the device screen awake while the page is shown; OnNavigatedFrom turns this
            // off again.
            DeviceDisplay.KeepScreenOn = true;
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            _stopwatch.Stop();
            await base.OnNavigatedFrom(parameters);
            // The elapsed milliseconds are read after the stopwatch stops, so the traced value is
            // fixed at the moment the page is left.
            Application.Current.TracePerformance("Time Spent On " + PageNameForTrace, TraceHelper.GetPropertiesWithTime(_stopwatch.ElapsedMilliseconds, "G"));
            DeviceDisplay.KeepScreenOn = false;
        }

        public override void OnSleep()
        {
            base.OnSleep();
            _stopwatch.Stop();
        }

        public override void OnResume()
        {
            base.OnResume();
            _stopwatch.Start();
        }

        public override void OnDeviceDisplayInfoChanged(DisplayInfo displayInfo)
        {
            base.OnDeviceDisplayInfoChanged(displayInfo);

            // Only in PTZ mode does orientation decide the top bar: hidden in landscape, shown in
            // portrait. Outside PTZ mode the top bar is left as it is.
            if (PlayerControls?.IsInPtzMode ?? false)
            {
                if (IsLandscape)
                {
                    IsTopBarVisible = false;
                }
                else
                {
                    IsTopBarVisible = true;
                }
            }
            TakeSnapshotOption.ShowAsControl = IsLandscape;
            // The |= means a landscape change can turn the bookmark into a control but never turn
            // it back. For example, after true |= false the value stays true when the device
            // returns to portrait.
            AddBookmarkOption.ShowAsControl |= IsLandscape;
        }

        /// <summary>
        /// Subscribing comes first so that subclass hooks in OnSubscribedToControls run before the
        /// options arrive. PlayerControls is dereferenced directly here, so setting it to null
        /// would throw.
        /// </summary>
        protected virtual void OnPlayerControlsSet()
        {
            SubscribePlayerControls();
            PlayerControls.SetExtraOptions(BuildVideoExtraOptions());
            PlayerControls.IsRecording = _recordingOption.IsRecording;
        }

        protected virtual void OnIsACameraRunningChanged()
        {
            ReevaluateCanUseTakeSnapshotCommand();
            ReevaluateCanUseAddBookmarkCommand();
        }

        protected virtual void OnSubscribedToControls() { }
        protected virtual void OnUnsubscribedFromControls() { }

        /// <summary>
        /// When PTZ mode turns on, the top bar is shown only in portrait. When it turns off, the
        /// bar goes back to the fullscreen rule, visible only when not fullscreen.
        /// </summary>
        private void OnPlayerControlsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PlayerControls.IsInPtzMode))
            {
                if (PlayerControls.IsInPtzMode)
                {
                    IsTopBarVisible = !IsLandscape;
                }
                else
                {
                    IsTopBarVisible = !IsFullscreen;
                }
            }
        }

        private void SubscribeEventAggregator()
        {
            // The null-conditional calls let the view model work without an aggregator. The
            // handler is marshalled onto the UI thread because it sets a bound property.
            _eventAggregator?.GetEvent<VideoSnapshotProcessedEvent>()?
                .Subscribe(OnVideoSnapshotProcessedEventReceived, EventAggregator.CallOnUIThread);
        }

        private void UnsubscribeEventAggregator()
        {
            _eventAggregator?.GetEvent<VideoSnapshotProcessedEvent>()?.Unsubscribe(OnVideoSnapshotProcessedEventReceived);
        }

        /// <summary>
        /// Only a successful snapshot sets the flag. This class sets it only to true, here.
        /// </summary>
        private void OnVideoSnapshotProcessedEventReceived(bool success)
        {
            if (success)
            {
                IsSnapshotStarted = true;
            }
        }

        private void ExecuteGoBackCommand()
        {
            // FireAndForget lets the command return at once without awaiting the navigation.
            NavigationService.GoBackAsync(null, true).FireAndForget();
        }

        #endregion Lifecycle

        #region Commands

        private void SubscribePlayerControls()
        {
            if (PlayerControls != null)
            {
                PlayerControls.PropertyChanged += OnPlayerControlsPropertyChanged;
                OnSubscribedToControls();
            }
        }

        /// <summary>
        /// Decides the direction from the option's current state and does not update that state
        /// itself. The new state comes back through the recorder's IsRecordingChanged event,
        /// handled in OnIsRecordingChanged.
        /// </summary>
        private async void ToggleRecording()
        {
            var shouldRecord = !_recordingOption.IsRecording;
            await (shouldRecord ? _videoRecorder.StartRecordingAsync() : _videoRecorder.StopRecordingAsync());
        }

        private void UnsubscribePlayerControls()
        {
            if (PlayerControls != null)
            {
                PlayerControls.PropertyChanged -= OnPlayerControlsPropertyChanged;
                OnUnsubscribedFromControls();
            }
        }

        protected abstract void ExecuteDebugInfoCommand();

        protected abstract void ExecuteAddBookmarkCommand();

        protected abstract void ExecuteTakeSnapshotCommand();

        #endregion Commands

        /// <summary>
        /// Mirrors the recorder into the option, which also flips its label, and into the controls
        /// when they exist.
        /// </summary>
        private void OnIsRecordingChanged(object sender, bool isRecording)
        {
            _recordingOption.IsRecording = isRecording;
            if (PlayerControls != null)
            {
                PlayerControls.IsRecording = isRecording;
            }
        }

        /// <summary>
        /// Recomputed on each recorder change, so the subclass flag can veto recording even when
        /// the recorder allows it.
        /// </summary>
        private void OnCanManuallyRecordChanged(object sender, bool canManuallyRecord)
        {
            _recordingOption.CanUse = canManuallyRecord && CanUseRecordingOption;
        }

        /// <summary>
        /// Gives the order in which options are handed to the controls: bookmark, debug info,
        /// snapshot, then recording. Overrides can add or drop entries.
        /// </summary>
        protected virtual IList<IVideoPlayerExtraOptions> BuildVideoExtraOptions()
        {
            var options = new List<IVideoPlayerExtraOptions>
            {
                AddBookmarkOption,
                DebugInfoOption,
                TakeSnapshotOption,
                _recordingOption
            };
            return options;
        }

        protected virtual bool CanAddBookmark => false;

        protected virtual bool CanTakeSnapshot => false;

        /// <summary>
        /// Both this and the bookmark check need the subclass capability and a running camera. For
        /// example, CanTakeSnapshot true with no camera running gives CanUse false.
        /// </summary>
        protected void ReevaluateCanUseTakeSnapshotCommand()
        {
            TakeSnapshotOption.CanUse = CanTakeSnapshot && IsACameraRunning;
        }

        protected void ReevaluateCanUseAddBookmarkCommand()
        {
            AddBookmarkOption.CanUse = CanAddBookmark && IsACameraRunning;
        }

        /// <summary>
        /// A null recorder is ignored and the current one is kept. State is copied into the option
        /// before the handlers are attached, and is pushed to the controls only if they already
        /// exist.
        /// </summary>
        protected void SetVideoRecorder(IVideoRecorder videoRecorder)
        {
            if (videoRecorder != null)
            {
                _videoRecorder = videoRecorder;
                _recordingOption.IsRecording = _videoRecorder.IsRecording;
                _recordingOption.CanUse = _videoRecorder.CanManuallyRecord && CanUseRecordingOption;
                _videoRecorder.CanManuallyRecordChanged += OnCanManuallyRecordChanged;
                _videoRecorder.IsRecordingChanged += OnIsRecordingChanged;
                if (PlayerControls != null)
                {
                    PlayerControls.IsRecording = _videoRecorder.IsRecording;
                }
            }
        }

        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                // Recorder handlers are removed only when a recorder was set.
                if (_videoRecorder != null)
                {
                    _videoRecorder.CanManuallyRecordChanged -= OnCanManuallyRecordChanged;
                    _videoRecorder.IsRecordingChanged -= OnIsRecordingChanged;
                }
                // Cleared whether or not a recorder was set, so later calls never reach a detached
                // recorder.
                _videoRecorder = null;
                UnsubscribeEventAggregator();
                if (PlayerControls != null)
                {
                    UnsubscribePlayerControls();
                }
            }
            // The base call runs whether or not destroying is true.
            base.Destroy(destroying);
        }
        #endregion Methods

        /// <summary>
        /// Returns a computed Name, so the value stored by the setter in the base is never read
        /// back through this class.
        /// </summary>
        private class RecordVideoPlayerOption : VideoPlayerOptionModel
        {
            private readonly string StartRecordingOption = ResourcesProvider.GetString("STR_START_RECORDING");
            private readonly string StopRecordingOption = ResourcesProvider.GetString("STR_STOP_RECORDING");
            private bool _isRecording;

            public override string Name
            {
                // For example, IsRecording false shows the start-recording text, and true shows
                // the stop-recording text.
                get => IsRecording ? StopRecordingOption : StartRecordingOption;
                set => base.Name = value;
            }

            public bool IsRecording
            {
                get => _isRecording;
                // Raising the Name notification makes bound labels refresh when only IsRecording
                // changes.
                set => SetProperty(ref _isRecording, value, () => RaisePropertyChanged(nameof(Name)));
            }
        }
    }
}
