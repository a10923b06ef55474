/*
 * Drives the video player's on-screen controls: it mirrors an underlying player model into
 * bindable values such as the time label, live and playback flags and control visibility, and into
 * commands for play, pause, seeking and going live. Model changes arrive through
 * OnModelPropertyChanged and are re-announced as derived properties, then pushed into the timeline
 * view model. While the user drags the timeline, model updates are ignored; the dragged time
 * drives the label, and a selected time triggers a seek. A one-second timer refreshes the relative
 * time during playback. It runs from construction, pauses on navigate-from and sleep, and is
 * disposed in Destroy. The PTZ view model's Show flag hides the controls while PTZ is open.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Video.Converters;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using static Lantedor.Mobile.Video.Pages.Pages;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Controls.ViewModels
{
    public class VideoPlayerControlsViewModel : ViewModelBase<IVideoPlayerControlsModel>, IVideoPlayerControlsViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _pageDialogService;
        private readonly ITimeFormatService _timeFormatService;
        /// <summary>
        /// Turns Time into the text exposed by RelativeTime; one converter instance serves the
        /// whole lifetime of this view model.
        /// </summary>
        private readonly RelativeTimeConverter _relativeTimeConverter = new RelativeTimeConverter();
        /// <summary>
        /// Created lazily by StartRelativeTimeUpdates, paused with Change(-1, -1) rather than
        /// disposed, and disposed only in Destroy.
        /// </summary>
        private Timer _relativeTimeTimer;
        private bool _areControlsVisible;
        private IList<IVideoPlayerExtraOptions> _extraOptions;
        private bool _isExtraBarVisible;
        private bool _isRecording;
        private bool _isTimelineManipulating;
        private ITimelineViewModel _timelineCtl;
        private IPtzControlViewModel _ptzControlViewModel;

        private string LiveString => ResourcesProvider.GetString("STR_LIVE");

        private string SpecificTimeOption => ResourcesProvider.GetString("STR_GO_TO_SPECIFIC_TIME");

        /// <summary>
        /// Holds the time the user is dragging the timeline to; DateTime.MinValue marks that no
        /// drag time is held, and it is reset to that value when interaction ends.
        /// </summary>
        private DateTime _timeFromTimelineManipulation = DateTime.MinValue;

        /// <summary>
        /// Chooses the displayed time in order: a held drag time, otherwise the current UTC clock
        /// when live, otherwise the model's playback position. While live with no drag, each read
        /// returns a fresh DateTime.UtcNow.
        /// </summary>
        private DateTime Time => _timeFromTimelineManipulation == DateTime.MinValue
            ? IsLive
                ? DateTime.UtcNow
                : Model.Time
            : _timeFromTimelineManipulation;

        /// <summary>
        /// Controls are worth showing only if at least one of live viewing or playback is
        /// available.
        /// </summary>
        private bool CanShowControls => CanUseGoLive || CanPlayback;

        /// <inheritdoc />
        public bool AreControlsVisible
        {
            get => _areControlsVisible;
            // A request to show is stored as false when neither live nor playback is allowed or
            // while PTZ is shown, so callers may assign true and this setter decides. Example:
            // CanPlayLive true, CanPlayback false, PTZ shown gives false.
            set => SetProperty(ref _areControlsVisible, value && CanShowControls && !IsInPtzMode);
        }

        /// <inheritdoc />
        public IList<IVideoPlayerExtraOptions> ExtraOptions
        {
            get => _extraOptions;
            set => SetProperty(ref _extraOptions, value);
        }

        /// <inheritdoc />
        public bool IsExtraBarVisible
        {
            get => _isExtraBarVisible;
            set => SetProperty(ref _isExtraBarVisible, value);
        }

        /// <inheritdoc />
        public bool IsRecording
        {
            get => _isRecording;
            set => SetProperty(ref _isRecording, value);
        }

        /// <inheritdoc />
        public bool IsTimelineManipulating
        {
            get => _isTimelineManipulating;
            set => SetProperty(ref _isTimelineManipulating, value);
        }

        /// <inheritdoc />
        public ITimelineViewModel TimelineCtl
        {
            get => _timelineCtl;
            // Assigning a timeline subscribes to its events through OnTimelineControlChanged.
            set => SetProperty(ref _timelineCtl, value, OnTimelineControlChanged);
        }

        /// <inheritdoc />
        public IPtzControlViewModel PtzControlViewModel
        {
            get => _ptzControlViewModel;
            // Assigning a PTZ view model subscribes to its property changes through
            // OnPtzControlChanged.
            set => SetProperty(ref _ptzControlViewModel, value, OnPtzControlChanged);
        }

        #region VM Specific

        /// <inheritdoc />
        public bool CanUseGoLive => Model.CanPlayLive;

        /// <inheritdoc />
        public bool CanPlayback => Model.CanPlayback;

        /// <inheritdoc />
        public bool IsLive => Model?.IsLive ?? true;

        /// <inheritdoc />
        public string RelativeTime => _relativeTimeConverter?.Convert(Time);

        /// <inheritdoc />
        public bool ShowPlayControl => !Model.IsPlaying;

        /// <inheritdoc />
        public bool ShowPlaybackControls => !IsLive;

        /// <inheritdoc />
        public string TimeText => IsLive && !IsTimelineManipulating
            ? LiveString
            : _timeFormatService?.ToSmartDateTimeString(Time);

        #endregion

        #region PTZ CONTROLS

        /// <inheritdoc />
        public bool CanUsePtzControls => PtzControlViewModel?.CanUsePtz ?? false;

        /// <inheritdoc />
        public bool IsInPtzMode => PtzControlViewModel?.Show ?? false;

        #endregion

        #region COMMANDS

        /// <inheritdoc />
        public ICommand GoToSpecificTimeCommand { get; }

        /// <inheritdoc />
        public ICommand ShowPtzCommand { get; }

        /// <inheritdoc />
        public ICommand ToggleExtraBarVisibilityCommand { get; }

        /// <inheritdoc />
        public ICommand VideoControlCommand { get; }

        #endregion

        public VideoPlayerControlsViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            ITimeFormatService timeFormatService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _timeFormatService = timeFormatService;

            // CanExecute is re-evaluated whenever IsBusy changes, so bound buttons disable while a
            // command is awaited and re-enable when its finally block clears the flag.
            VideoControlCommand = new ActionCommand<VideoCommand?>(ExecuteVideoControlCommand,
                CanExecuteVideoCommand).ObservesProperty(() => IsBusy);
            GoToSpecificTimeCommand = new ActionCommand(ExecuteGoToSpecificTimeCommand);
            ShowPtzCommand = new ActionCommand(ExecuteShowPtzCommand);
            ToggleExtraBarVisibilityCommand = new ActionCommand(ExecuteToggleExtraBarVisibilityCommand);

            // The timer fires at once and then every second.
            StartRelativeTimeUpdates();
        }

        /// <inheritdoc />
        public void SetExtraOptions(IList<IVideoPlayerExtraOptions> extraOptions)
        {
            ExtraOptions = extraOptions;
        }

        /// <inheritdoc />
        public void SetPtzControllable(IPTZControl ptzControl)
        {
            // Forwarding does nothing until a PTZ view model has been assigned.
            PtzControlViewModel?.SetPTZControllable(ptzControl);
        }

        /// <inheritdoc />
        public void SetPtzSupport(IPTZSupport ptzSupport)
        {
            PtzControlViewModel?.SetPTZSupport(ptzSupport);
        }

        /// <inheritdoc />
        public void SetTimelineEventsSource(ITimelineEventsSource timelineEventsSource)
        {
            TimelineCtl?.SetTimelineEventsSource(timelineEventsSource);
        }

        /// <inheritdoc />
        public void SetVideoTimeControl(IVideoTimeControl videoTimeControl)
        {
            Model.SetVideoTimeControl(videoTimeControl);
            // Live and playback availability can change with the new time control, so visibility
            // is recomputed; the setter still applies the PTZ gate.
            AreControlsVisible = CanShowControls;
        }

        /// <inheritdoc />
        protected override void OnModelPropertyChanged(string propertyName)
        {
            base.OnModelPropertyChanged(propertyName);

            // During a drag, model updates must not overwrite the dragged time shown in TimeText
            // or move the timeline under the user's finger; the base handling above has still run.
            if (IsTimelineManipulating)
            {
                return;
            }

            switch (propertyName)
            {
                case nameof(IVideoPlayerControlsModel.Time):
                    // While live, TimeText shows the live label, so only playback time changes
                    // need a refresh.
                    if (!IsLive)
                        RaisePropertyChanged(nameof(TimeText));
                    AdjustTimelineTime();
                    break;
                case nameof(IVideoPlayerControlsModel.IsPlaying):
                    RaisePropertyChanged(nameof(ShowPlayControl));
                    break;
                case nameof(IVideoPlayerControlsModel.IsLive):
                    // Switching between live and playback changes every value that reads IsLive,
                    // and the timeline is re-synced to the new Time, either UtcNow or the model
                    // time.
                    RaisePropertyChanged(nameof(IsLive));
                    RaisePropertyChanged(nameof(TimeText));
                    RaisePropertyChanged(nameof(ShowPlaybackControls));
                    RaisePropertyChanged(nameof(Time));
                    AdjustTimelineTime();
                    break;
                case nameof(IVideoPlayerControlsModel.CanPlayLive):
                    RaisePropertyChanged(nameof(CanUseGoLive));
                    // Visibility follows the combined live-or-playback check, so losing live access
                    // keeps the controls while playback is still possible.
                    AreControlsVisible = CanShowControls;
                    break;
                case nameof(IVideoPlayerControlsModel.CanPlayback):
                    RaisePropertyChanged(nameof(CanPlayback));
                    AreControlsVisible = CanShowControls;
                    break;
            }
        }

        private void AdjustTimelineTime()
        {
            // Time is pushed only when a timeline exists and playback is allowed. During a drag
            // this path is not reached because OnModelPropertyChanged returns early.
            if (TimelineCtl != null && CanPlayback)
            {
                TimelineCtl.Time = Time;
            }
        }

        #region COMMANDS

        private bool CanExecuteVideoCommand(VideoCommand? videoControlCommand)
        {
            // Only the busy flag decides; the command parameter is not examined.
            return !IsBusy;
        }

        private async void ExecuteVideoControlCommand(VideoCommand? videoControlCommand)
        {
            // A null parameter does nothing and leaves IsBusy untouched.
            if (videoControlCommand is null)
            {
                return;
            }

            // Setting this before awaiting makes CanExecute false, so repeated taps are rejected
            // until the finally block clears it.
            IsBusy = true;

            try
            {
                switch (videoControlCommand.Value)
                {
                    case VideoCommand.GoLive:
                        await Model.PlayLiveAsync();
                        break;
                    case VideoCommand.JumpBack:
                        // Seeks to an absolute UTC time 15 seconds before the current clock, not
                        // relative to the playback position.
                        await Model.SeekAsync(DateTime.UtcNow - TimeSpan.FromSeconds(15));
                        break;
                    case VideoCommand.NextSegment:
                        // Segment moves pass the timeline's span as a signed count of whole
                        // seconds to the model's seek overload; a 30-minute span gives 1800
                        // forward and -1800 backward.
                        await Model.SeekAsync((int)TimelineCtl?.TimeSpan.TotalSeconds);
                        break;
                    case VideoCommand.PreviousSegment:
                        await Model.SeekAsync(-(int)TimelineCtl?.TimeSpan.TotalSeconds);
                        break;
                    case VideoCommand.Pause:
                        await Model.PauseAsync();
                        break;
                    case VideoCommand.Play:
                        await Model.ResumeAsync();
                        break;
                }
            }
            catch (Exception exc)
            {
                // The exception is traced and not rethrown, since this async void handler has no
                // caller to observe it.
                Application.Current.Trace("Exception while handling video command", exc);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void ExecuteGoToSpecificTimeCommand()
        {
            // The time picker is offered only when playback is possible.
            if (CanPlayback)
            {
                // The picker opens at the currently displayed time and cannot go past the present.
                var pageParameters = new TimeSelector.Parameters
                {
                    InitialTime = Time,
                    MaximumTime = DateTime.Now
                };
                var pageResult = await _navigationService.NavigateAsyncWithResult<DateTime?>(TimeSelector.Id, pageParameters);

                var newTime = pageResult.Result;
                // A null result means the picker closed without a choice, so no seek happens.
                if (newTime.HasValue)
                {
                    await Model.SeekAsync(newTime.Value);
                }
            }
        }

        private void ExecuteShowPtzCommand()
        {
            PtzControlViewModel.Show = true;
        }

        private async void ExecuteToggleExtraBarVisibilityCommand()
        {
            try
            {
                // The sheet lists the specific-time entry first, and only while in playback,
                // followed by each extra option that is usable and not already shown as its own
                // control.
                var options = new List<string>();
                if (ShowPlaybackControls)
                    options.Add(SpecificTimeOption);

                var optionsToAdd = ExtraOptions?.Where(option => !option.ShowAsControl && option.CanUse)
                    .ToList();
                if (optionsToAdd != null)
                {
                    options.AddRange(optionsToAdd.Select(option => option.Name));
                }

                var result = await _pageDialogService.DisplayActionSheetAsync(
                    ResourcesProvider.GetString("STR_OTHER_ACTIONS"),
                    ResourcesProvider.GetString("STR_CANCEL"),
                    null,
                    options.ToArray()
                );

                // The chosen string is matched back by text: first the specific-time label, then
                // the first extra option whose Name equals it; any other result runs nothing.
                if (result == SpecificTimeOption)
                {
                    GoToSpecificTimeCommand.Execute(null);
                }
                else
                {
                    var selectedOption = optionsToAdd.FirstOrDefault(option => option.Name == result);
                    selectedOption?.Command.Execute(null);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred", e, this);
            }
        }

        #endregion

        #region LIFECYCLE

        private void StartRelativeTimeUpdates()
        {
            if (_relativeTimeTimer == null)
            {
                // The first call creates the timer with zero due time and a one-second period;
                // later calls re-arm the paused timer with the same schedule.
                _relativeTimeTimer = new Timer(OnRelativeTimeTimerCallback, null, 0, 1000);
            }
            else
            {
                _relativeTimeTimer.Change(0, 1000);
            }
        }

        private void StopRelativeTimeUpdates()
        {
            if (_relativeTimeTimer != null)
            {
                // Passing -1 for both due time and period stops callbacks without disposing, so
                // StartRelativeTimeUpdates can restart the same timer.
                _relativeTimeTimer.Change(-1, -1);
            }
        }

        private void SubscribeToPtzControl()
        {
            if (PtzControlViewModel != null)
            {
                // After subscribing, the PTZ-derived properties are announced so the view reflects
                // the newly assigned view model.
                PtzControlViewModel.PropertyChanged += OnPtzControlPropertyChanged;
                RaisePropertyChanged(nameof(CanUsePtzControls));
                RaisePropertyChanged(nameof(IsInPtzMode));
            }
        }

        private void OnPtzControlPropertyChanged(object sender, PropertyChangedEventArgs ptzArgs)
        {
            if (ptzArgs.PropertyName == nameof(PtzControlViewModel.CanUsePtz))
            {
                RaisePropertyChanged(nameof(CanUsePtzControls));
            }

            if (ptzArgs.PropertyName == nameof(PtzControlViewModel.Show))
            {
                // When PTZ opens, the controls hide. When it closes, they show again only if live
                // or playback is allowed, because the setter re-applies both gates.
                AreControlsVisible = !IsInPtzMode;
                RaisePropertyChanged(nameof(IsInPtzMode));
            }
        }

        private void UnsubscribeFromPtzControl()
        {
            if (PtzControlViewModel != null)
            {
                PtzControlViewModel.PropertyChanged -= OnPtzControlPropertyChanged;
            }
        }

        private void SubscribeToTimelineControl()
        {
            if (TimelineCtl != null)
            {
                // Covers drag start and end, the final selected time, and the property changes
                // that carry the time while dragging.
                TimelineCtl.IsUserInteracting += OnIsUserInteractingWithTimelineChanged;
                TimelineCtl.TimeSelected += OnTimelineTimeSelected;
                TimelineCtl.PropertyChanged += OnTimelinePropertyChanged;
            }
        }

        private void OnTimelinePropertyChanged(object sender, PropertyChangedEventArgs timelineArgs)
        {
            if (timelineArgs.PropertyName == nameof(TimelineCtl.Time))
            {
                // Only during a drag does the timeline's time become the displayed time; otherwise
                // the change came from AdjustTimelineTime and needs no echo.
                if (IsTimelineManipulating)
                {
                    _timeFromTimelineManipulation = TimelineCtl.Time;
                    RaisePropertyChanged(nameof(TimeText));
                }
            }
            RaisePropertyChanged(nameof(timelineArgs.PropertyName));
        }

        private void UnsubscribeFromTimelineControl()
        {
            if (TimelineCtl != null)
            {
                TimelineCtl.IsUserInteracting -= OnIsUserInteractingWithTimelineChanged;
                TimelineCtl.TimeSelected -= OnTimelineTimeSelected;
                TimelineCtl.PropertyChanged -= OnTimelinePropertyChanged;
            }
        }

        #endregion

        #region Spec Implementation

        /// <inheritdoc />
        public override Task OnNavigatedFrom(NavigationParameters parameters)
        {
            // The timer is paused while the page is away and restarted on return; sleep and resume
            // below follow the same pairing.
            StopRelativeTimeUpdates();
            return base.OnNavigatedFrom(parameters);
        }

        /// <inheritdoc />
        public override Task OnNavigatedTo(NavigationParameters parameters)
        {
            StartRelativeTimeUpdates();
            return base.OnNavigatedTo(parameters);
        }

        /// <inheritdoc />
        public override void OnResume()
        {
            StartRelativeTimeUpdates();
            base.OnResume();
        }

        /// <inheritdoc />
        public override void OnSleep()
        {
            StopRelativeTimeUpdates();
            base.OnSleep();
        }

        #endregion

        #region Event Handlers

        private void OnPtzControlChanged()
        {
            SubscribeToPtzControl();
        }

        private void OnRelativeTimeTimerCallback(object state)
        {
            // Live relative time needs no ticking refresh. This callback runs on a thread-pool
            // thread, as System.Threading.Timer callbacks do.
            if (IsLive)
                return;

            RaisePropertyChanged(nameof(RelativeTime));
        }

        private void OnTimelineControlChanged()
        {
            SubscribeToTimelineControl();
        }

        private void OnIsUserInteractingWithTimelineChanged(object sender, bool isUserInteracting)
        {
            // Ending a drag clears the held time so Time falls back to the live clock or the
            // model's time. IsLive and TimeText are then re-announced so the label switches
            // between the dragged time and the live label.
            IsTimelineManipulating = isUserInteracting;
            if (!IsTimelineManipulating)
            {
                _timeFromTimelineManipulation = DateTime.MinValue;
            }
            RaisePropertyChanged(nameof(IsLive));
            RaisePropertyChanged(nameof(TimeText));
        }

        private void OnTimelineTimeSelected(object sender, DateTime time)
        {
            // Selections arriving while a video command is running are dropped.
            if (IsBusy)
                return;

            // The seek is not awaited; errors are traced through the OnException continuation.
            Model.SeekAsync(time)
            .OnException(exc => Application.Current.Trace("Error while trying to Seek after manipulating Timeline", exc))
            .FireAndForget();
        }

        #endregion

        /// <inheritdoc />
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    // The timer is stopped and disposed first, then each child view model is
                    // unsubscribed before being destroyed. Setting the properties to null goes
                    // through SetProperty, whose callbacks then find null and subscribe nothing.
                    StopRelativeTimeUpdates();
                    if (_relativeTimeTimer != null)
                    {
                        _relativeTimeTimer.Dispose();
                        _relativeTimeTimer = null;
                    }

                    UnsubscribeFromPtzControl();
                    PtzControlViewModel?.Destroy();
                    PtzControlViewModel = null;

                    UnsubscribeFromTimelineControl();
                    TimelineCtl?.Destroy();
                    TimelineCtl = null;
                }
            }
            finally
            {
                // Base cleanup runs even if tearing down the timer or child view models throws.
                base.Destroy(destroying);
            }
        }
    }
}
