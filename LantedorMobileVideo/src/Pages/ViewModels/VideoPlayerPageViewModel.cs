/*
 * Drives a single-camera video page: InitializeAsync builds the main feed from the navigation
 * parameters and subscribes to its events, while RequestCamerasFromNavigation loads the camera and
 * resolves its privileges in one transaction. Those granted privileges then decide zoom, steering,
 * snapshot and bookmark availability, and the feed's live and capability events decide whether the
 * picture in picture option can be used. Opening picture in picture creates a second feed in a
 * small player, tapping that player swaps the two feeds between players, and
 * IsPictureInPictureLiveFeed records which way round they are. The player controls always follow
 * the feed shown in the main player, and Destroy unsubscribes and disposes both feeds.
 */
namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Events;
    using Lantedor.Mobile.Core.Extensions;
    using Lantedor.Mobile.Core.Navigation;
    using Lantedor.Mobile.Core.Services;
    using Lantedor.Mobile.Interfaces;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.UI.Core.Effects;
    using Lantedor.Mobile.Video.Data;
    using Lantedor.Mobile.Video.Interfaces;
    using Lantedor.Mobile.Video.Interfaces.ViewModels;
    using Lantedor.Mobile.Video.VideoFeedBehaviors;
    using Lantedor.Mobile.Windows.Controls.Data;
    using Lantedor.Mobile.Windows.Controls.Services;
    using Lantedor.Resources;
    using Lantedor.Sdk.Rest.Client.Client;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;

    using Xamarin.Forms;

    /// <summary>
    /// The Viewmodel of video player page
    /// </summary>
    public class VideoPlayerPageViewModel : BaseVideoPlayerPageViewModel
    {
        private readonly IVideoFeedFactory _videoFeedFactory;

        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        private readonly ITimeFormatService _timeFormatService;

        /// <summary>
        /// Null until SetCameraAsync finishes its fetch; picture in picture creation, favorites and
        /// bookmarks all read it afterwards.
        /// </summary>
        private CameraEntity _camera;

        /// <summary>
        /// Either the privileges passed by navigation or a new set built from the camera; the
        /// requested and granted lists are filled in SetCameraAsync.
        /// </summary>
        private EntityPrivilegeData _privileges;

        /// <summary>
        /// Main feed, created in InitializeAsync and disposed in Destroy; it carries the five event
        /// subscriptions that Destroy removes.
        /// </summary>
        private IVideoFeed _videoFeed;

        /// <summary>
        /// Second feed, created on the first opening of picture in picture and only paused on
        /// closing, so later openings reuse it until Destroy disposes it.
        /// </summary>
        private IVideoFeed _pictureInPictureVideoFeed;

        private string _cameraName;

        private bool _isPictureInPicture;

        private IVideoPlayerViewModel _playerViewModel;

        private IVideoPlayerViewModel _pictureInPicturePlayerViewModel;

        private string _pictureInPictureTime;

        /// <summary>
        /// Gets the page name for trace.
        /// </summary>
        /// <value>
        /// The page name for trace.
        /// </value>
        protected override string PageNameForTrace => "Video Player Page";

        /// <summary>
        /// Gets the background tapped command.
        /// </summary>
        /// <value>
        /// The background tapped command.
        /// </value>
        public ActionCommand<TouchArgs> BackgroundTappedCommand { get; set; }

        /// <summary>
        /// Gets or sets the picture in picture player tapped command.
        /// </summary>
        /// <value>
        /// The picture in picture player tapped command.
        /// </value>
        public ActionCommand<TouchArgs> PictureInPicturePlayerTappedCommand { get; set; }

        /// <summary>
        /// Occurs when page navigation is completed.
        /// </summary>
        public event EventHandler NavigationComplete;

        /// <summary>
        /// Gets a value indicating whether this instance can use recording option.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can use recording option; otherwise, <c>false</c>.
        /// </value>
        protected override bool CanUseRecordingOption => true;

        /// <summary>
        /// Gets or sets the video feed camera name.
        /// </summary>
        public string CameraName
        {
            get => this._cameraName;
            set => this.SetProperty(ref this._cameraName, value);
        }

        /// <summary>
        /// Gets a value indicating whether the player is in picture in picture.
        /// </summary>
        public bool IsPictureInPicture
        {
            get => this._isPictureInPicture;
            // The toggle runs fire-and-forget, so the setter returns before the second feed is
            // created, played or paused; errors from that work are logged inside
            // OnIsPictureInPictureToggleAsync rather than reaching the caller.
            set => this.SetProperty(ref this._isPictureInPicture, value, () => this.OnIsPictureInPictureToggleAsync(value).FireAndForget());
        }

        /// <summary>
        /// Gets a value indicating whether the picture in picture player is live feed.
        /// </summary>
        public bool IsPictureInPictureLiveFeed
        {
            get => this._isPictureInPictureLiveFeed;
            set => this.SetProperty(ref this._isPictureInPictureLiveFeed, value);
        }

        /// <summary>
        /// Gets or sets the player.
        /// </summary>
        /// <value>
        /// The player.
        /// </value>
        public IVideoPlayerViewModel Player
        {
            get => this._playerViewModel;
            set => this.SetProperty(
                ref this._playerViewModel,
                value,
                () =>
                {
                    // If the view sets the player before InitializeAsync has created the feed,
                    // this passes null; OnNavigatedTo renders the feed again on forward
                    // navigation.
                    this._playerViewModel?.RenderVideoFeed(this._videoFeed);

                    // It also takes the zoom privilege, in case the camera's privileges were
                    // loaded before the view set the player.
                    if (this._playerViewModel != null && this._privileges != null)
                    {
                        this._playerViewModel.IsZoomable = this._privileges.HasGrantedPrivilege("{b93970a3-18d1-4888-8daf-a812ccb3fe06}");
                    }
                });
        }

        /// <summary>
        /// Gets or sets the picture in picture player.
        /// </summary>
        public IVideoPlayerViewModel PictureInPicturePlayer
        {
            get => this._pictureInPicturePlayerViewModel;
            set => this.SetProperty(ref this._pictureInPicturePlayerViewModel, value);
        }

        /// <summary>
        /// Gets or sets the playback time of the picture in picture player.
        /// </summary>
        public string PictureInPictureTime
        {
            get => this._pictureInPictureTime;
            set => this.SetProperty(ref this._pictureInPictureTime, value);
        }

        /// <summary>
        /// Gets a value indicating whether the add bookmark command can execute.
        /// </summary>
        protected override bool CanAddBookmark => this._privileges != null && this._privileges.HasGrantedPrivilege("{47fab8f5-db1a-4754-aa89-4da5d01c10ff}");

        /// <summary>
        /// Gets a value indicating whether the take snapshot command can execute.
        /// </summary>
        protected override bool CanTakeSnapshot => this._privileges != null && this._privileges.HasGrantedPrivilege("09f6cec5-c339-4248-b675-3ef52fd5883a");

        /// <summary>
        /// One instance for the page's lifetime: OnPlayerControlsSet can hand it to the controls
        /// before SetCameraAsync initializes it, so both orders end with the controls holding the
        /// initialized object.
        /// </summary>
        private readonly CameraPTZSupport _cameraPTZSupport = new CameraPTZSupport();

        private readonly FavoriteVideoPlayerOption _favoriteOption = new FavoriteVideoPlayerOption();

        /// <summary>
        /// Starts unusable; only ReevaluateCanExecutePictureInPictureCommand turns it on, once the
        /// main feed's capabilities allow it.
        /// </summary>
        private readonly VideoPlayerOptionModel _pictureInPictureOption = new VideoPlayerOptionModel
        {
            Name = ResourcesProvider.GetString("STR_PICTUREINPICTURE"),
            CanUse = false
        };

        /// <summary>
        /// True when each player shows its own feed; a tap on the small player swaps the feeds and
        /// sets it false, and closing or leaving live resets it to true.
        /// </summary>
        private bool _isPictureInPictureLiveFeed = true;

        /// <summary>
        /// Only ever set with |=, so once the second feed has reported live this stays true.
        /// </summary>
        private bool _pictureInPictureHasBeenLive;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoPlayerPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="scClient">The security center client.</param>
        /// <param name="toastService">The toast service.</param>
        /// <param name="videoFeedFactory">The video feed factory.</param>
        /// <param name="timeFormatService">The time format service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public VideoPlayerPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IToastMessageService toastService,
            IVideoFeedFactory videoFeedFactory,
            ITimeFormatService timeFormatService,
            IEventAggregator eventAggregator)
            : base(scClient, navigationService, toastService, eventAggregator)
        {
            this._workspaceSecurityCenterClient = scClient;
            this._videoFeedFactory = videoFeedFactory;
            this._timeFormatService = timeFormatService;

            // The option models carry these commands, so tapping the favorite or picture in
            // picture entry in the options list runs the private handlers below.
            this._favoriteOption.Command = new ActionCommand(this.ToggleFavorite);
            this._pictureInPictureOption.Command = new ActionCommand(this.ExecutePictureInPictureCommand);

            this.BackgroundTappedCommand = new ActionCommand<TouchArgs>(this.ExecuteBackgroundTappedCommand);
            this.PictureInPicturePlayerTappedCommand = new ActionCommand<TouchArgs>(this.ExecutePictureInPictureTappedCommand);
        }

        private void ExecuteBackgroundTappedCommand(TouchArgs args)
        {
            // Any tap on the video background flips fullscreen on and off.
            this.IsFullscreen = !this.IsFullscreen;
        }

        private void ExecutePictureInPictureTappedCommand(TouchArgs args)
        {
            // The swap needs both feeds to exist and be playing; a tap before the second feed has
            // started is ignored.
            if (this._videoFeed != null && this._pictureInPictureVideoFeed != null && this._videoFeed.IsPlaying && this._pictureInPictureVideoFeed.IsPlaying)
            {
                // Example: with IsPictureInPictureLiveFeed true, the main player gets the second
                // feed, the small player gets the main feed, and the flag becomes false; the next
                // tap reverses all three.
                var pipVideoFeed = this.IsPictureInPictureLiveFeed ? this._videoFeed : this._pictureInPictureVideoFeed;
                var videoFeed = this.IsPictureInPictureLiveFeed ? this._pictureInPictureVideoFeed : this._videoFeed;

                // The controls are pointed at whichever feed lands in the main player, so
                // timeline, time and steering act on the video the user is looking at.
                this.SetPlayerControlsVideoFeed(videoFeed);

                this.Player.RenderVideoFeed(videoFeed);
                this.PictureInPicturePlayer.RenderVideoFeed(pipVideoFeed);

                this.IsPictureInPictureLiveFeed = !this.IsPictureInPictureLiveFeed;
            }
        }

        /// <summary>
        /// Executes the debug information command.
        /// </summary>
        protected override void ExecuteDebugInfoCommand()
        {
            this.Player?.ToggleStreamInfoVisibility();
        }

        private void ExecutePictureInPictureCommand()
        {
            Application.Current.Trace(
                "Debug",
                $"Setting picture in picture to {!this.IsPictureInPicture}",
                $"Camera: {this._camera?.Name} ({this._camera?.Id})",
                this);

            // Changing the property runs the open or close work through the setter's callback.
            this.IsPictureInPicture = !this.IsPictureInPicture;
        }

        private void OnIsLiveChanged(object sender, bool isLive)
        {
            // The bookmark option shows as a control while the feed is live or the page is
            // landscape.
            this.AddBookmarkOption.ShowAsControl = isLive || this.IsLandscape;
            // Going live makes picture in picture unusable, which also closes it if it is open.
            this.ReevaluateCanExecutePictureInPictureCommand();
        }

        private void OnPictureInPictureIsLiveChanged(object sender, bool pictureInPictureIsLive)
        {
            // Picture in picture is closed only when both the main feed and the second feed have
            // left live. The main player then gets its own feed back, and the flag is reset to its
            // starting value so the next opening starts from the same layout. A new second feed
            // reports that it is not live before it first goes live, which is no leaving.
            this._pictureInPictureHasBeenLive |= pictureInPictureIsLive;
            // Example: picture in picture open, the main feed in playback, the second feed first
            // reports true and then false; on the false event the flag is already set, so the page
            // closes picture in picture and hands the main player and its controls back to the
            // main feed.
            if (this.IsPictureInPicture && this._pictureInPictureHasBeenLive && !this._videoFeed.IsLive && !pictureInPictureIsLive)
            {
                this.IsPictureInPicture = false;
                this.SetPlayerControlsVideoFeed(this._videoFeed);
                this.Player.RenderVideoFeed(this._videoFeed);
                this.IsPictureInPictureLiveFeed = true;
            }
        }

        private void OnCanPlaybackSet(object sender, bool e)
        {
            this.ReevaluateCanExecutePictureInPictureCommand();
        }

        private void OnCanPlayLiveSet(object sender, bool e)
        {
            this.ReevaluateCanExecutePictureInPictureCommand();
        }

        private void ReevaluateCanExecutePictureInPictureCommand()
        {
            // Example: main feed can play back, can play live and is in playback, so CanUse is
            // true; if it goes live CanUse becomes false and an open picture in picture is closed
            // below.
            this._pictureInPictureOption.CanUse = this._videoFeed != null && this._videoFeed.CanPlayback && this._videoFeed.CanPlayLive && !this._videoFeed.IsLive;
            if (!this._pictureInPictureOption.CanUse && this.IsPictureInPicture)
            {
                this.IsPictureInPicture = false;
            }
        }

        /// <summary>
        /// Executes the take snapshot command.
        /// </summary>
        protected override void ExecuteTakeSnapshotCommand()
        {
            Application.Current.Trace("Debug", "Take snapshot command executed", string.Empty, this);
            this.Player?.SaveSnapshot();
        }

        /// <inheritdoc />
        protected override void OnPlayerControlsSet()
        {
            base.OnPlayerControlsSet();
            // The same PTZ support object is passed every time controls are set, whether or not
            // SetCameraAsync has initialized it yet.
            this.PlayerControls.SetPtzSupport(this._cameraPTZSupport);
            this.SetPlayerControlsVideoFeed(this._videoFeed);
        }

        private void SetPlayerControlsVideoFeed(IVideoFeed videoFeed)
        {
            // Does nothing if either the feed or the controls are missing; InitializeAsync and
            // OnPlayerControlsSet each call it, so whichever arrives second completes the wiring.
            if (videoFeed != null && this.PlayerControls != null)
            {
                this.PlayerControls.SetTimelineEventsSource(videoFeed);
                this.PlayerControls.SetVideoTimeControl(videoFeed);
                this.PlayerControls.SetPtzControllable(videoFeed);
            }
        }

        private async Task SetCameraAsync(Guid cameraId, EntityPrivilegeData privileges)
        {
            // Without a client no camera or privileges are loaded, so the privilege-based options
            // stay unusable.
            if (this._workspaceSecurityCenterClient == null)
            {
                return;
            }

            // Fetches the camera entity together with the extra listed properties.
            this._camera = await this._workspaceSecurityCenterClient.GetEntityAsync<CameraEntity>(
                               cameraId,
                               "CameraSubType",
                               "ThumbnailId",
                               "EncryptionEnabled");

            this.CameraName = this._camera.Name;
            // When the caller passed privileges, the requests and grants below are added to that
            // same object's lists.
            this._privileges = privileges ?? new EntityPrivilegeData(this._camera);

            // Each of these blocks adds its GUID only if absent, so a caller's list that already
            // contains it is not queried twice in the transaction.
            var addBookmark = new Guid("{47fab8f5-db1a-4754-aa89-4da5d01c10ff}");
            if (!this._privileges.RequestedPrivileges.Contains(addBookmark))
            {
                this._privileges.RequestedPrivileges.Add(addBookmark);
            }

            var snapshot = new Guid("09f6cec5-c339-4248-b675-3ef52fd5883a");
            if (!this._privileges.RequestedPrivileges.Contains(snapshot))
            {
                this._privileges.RequestedPrivileges.Add(snapshot);
            }

            var basicPtz = new Guid("{b04cddbe-b774-4735-ac7d-32c1adbabd2b}");
            if (!this._privileges.RequestedPrivileges.Contains(basicPtz))
            {
                this._privileges.RequestedPrivileges.Add(basicPtz);
            }

            var usePtzPresets = new Guid("{22750895-0efa-421f-aac3-0935ebebe3a2}");
            if (!this._privileges.RequestedPrivileges.Contains(usePtzPresets))
            {
                this._privileges.RequestedPrivileges.Add(usePtzPresets);
            }

            var focusIris = new Guid("{acaa8270-2deb-4654-860f-c027acfed80d}");
            if (!this._privileges.RequestedPrivileges.Contains(focusIris))
            {
                this._privileges.RequestedPrivileges.Add(focusIris);
            }

            var digitalZoom = new Guid("{b93970a3-18d1-4888-8daf-a812ccb3fe06}");
            if (!this._privileges.RequestedPrivileges.Contains(digitalZoom))
            {
                this._privileges.RequestedPrivileges.Add(digitalZoom);
            }

            // One transaction queues one HasPrivilegesAsync call per requested privilege; since
            // the foreach variable is fresh on each iteration, each callback adds its own GUID to
            // GrantedPrivileges when granted.
            using (var transaction = this._workspaceSecurityCenterClient.CreateTransaction())
            {
                foreach (var privilege in this._privileges.RequestedPrivileges)
                {
                    var task = this._camera.HasPrivilegesAsync(new List<Guid> { privilege });
                    await transaction.QueueAsync(
                        task,
                        granted =>
                        {
                            if (granted)
                            {
                                this._privileges.GrantedPrivileges.Add(privilege);
                            }

                            return Task.CompletedTask;
                        });
                }

                await transaction.ExecuteAsync();
            }

            // Zoom and steering are set up only after the transaction, because they read
            // GrantedPrivileges, which is filled only then. A player not set yet takes the zoom
            // privilege when the view sets it.
            if (this.Player != null)
            {
                this.Player.IsZoomable = this._privileges.HasGrantedPrivilege("{b93970a3-18d1-4888-8daf-a812ccb3fe06}");
            }

            // Steering is set up from the camera, its now-filled privileges and the client's REST
            // version.
            this._cameraPTZSupport.Initialize(this._camera, this._privileges, this._workspaceSecurityCenterClient.RestVersion);

            this._favoriteOption.SetCameraId(this._camera?.Id ?? Guid.Empty);

            // These re-evaluations run last, so the snapshot, bookmark and picture in picture
            // options reflect the grants just received.
            this.ReevaluateCanUseTakeSnapshotCommand();
            this.ReevaluateCanUseAddBookmarkCommand();
            this.ReevaluateCanExecutePictureInPictureCommand();
        }

        private async Task OnIsPictureInPictureToggleAsync(bool isPictureInPicture)
        {
            try
            {
                if (isPictureInPicture)
                {
                    // Without a small player nothing is created or played, although
                    // IsPictureInPicture stays true.
                    if (this.PictureInPicturePlayer != null)
                    {
                        if (this._pictureInPictureVideoFeed == null)
                        {
                            // Needs the camera loaded by SetCameraAsync; the handler is attached
                            // before rendering so the feed's first live report is seen.
                            this._pictureInPictureVideoFeed = this._videoFeedFactory.Create(this._camera.Id, VideoMonitoringContext.PictureInPicture);
                            this._pictureInPictureVideoFeed.IsLiveChanged += this.OnPictureInPictureIsLiveChanged;

                            this.PictureInPicturePlayer.RenderVideoFeed(this._pictureInPictureVideoFeed);
                        }
                        else
                        {
                            // The feed already exists from an earlier opening, where it was paused
                            // on closing, so it is sent back to live.
                            await this._pictureInPictureVideoFeed.PlayLive();
                        }
                    }
                }
                else
                {
                    // Closing after a swap first gives each player its own feed back, so the main
                    // player and its controls show the main feed again.
                    if (!this.IsPictureInPictureLiveFeed)
                    {
                        this.SetPlayerControlsVideoFeed(this._videoFeed);
                        this.Player.RenderVideoFeed(this._videoFeed);
                        this.PictureInPicturePlayer.RenderVideoFeed(this._pictureInPictureVideoFeed);
                        this.IsPictureInPictureLiveFeed = true;
                    }

                    // Pausing rather than disposing keeps the second feed for the next opening.
                    await this._pictureInPictureVideoFeed?.Pause();
                }
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, and IsPictureInPicture keeps the value
                // that triggered this run.
                Application.Current.Trace(
                    $"An error has occurred while toggling Picture in picture {this._camera?.Name} ({this._camera?.Id})",
                    e,
                    this);
            }
        }

        /// <summary>
        /// Initializes the ViewModel related to the Xamarin.Forms Page it is associated with.
        /// </summary>
        /// <param name="parameters">User input parameters.</param>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Only this parameter type sets up the feed; other parameter types leave the page
            // without one.
            if (parameters is Video.Pages.Pages.VideoPlayer.Parameters videoParams)
            {
                this._videoFeed = this._videoFeedFactory.Create(
                    videoParams.CameraId,
                    VideoMonitoringContext.Single);

                // Before the controls exist this does nothing, and OnPlayerControlsSet wires them
                // later.
                this.SetPlayerControlsVideoFeed(this._videoFeed);

                this._videoFeed.IsLiveChanged += this.OnIsLiveChanged;
                this._videoFeed.CanPlaybackSet += this.OnCanPlaybackSet;
                this._videoFeed.CanPlayLiveSet += this.OnCanPlayLiveSet;
                this._videoFeed.IsPlayingChanged += this.OnIsPlayingChanged;
                this._videoFeed.TimeChanged += this.OnTimeChanged;

                // Seeds the running flag from the feed's current state, since the IsPlayingChanged
                // handler only reports later changes.
                this.IsACameraRunning = this._videoFeed.IsPlaying;

                if (videoParams.VideoPlaybackState != null)
                {
                    // Applies the playback state passed by the caller to the new feed.
                    this._videoFeed.SetInitialPlaybackState(videoParams.VideoPlaybackState);
                }

                // Hands the feed's recording behavior to the base class for the recording option.
                this.SetVideoRecorder(this._videoFeed.GetBehavior<VideoFeedRecordingBehavior>());

                // Sets the option from the feed's flags as they are now; later changes arrive
                // through the three capability and live events.
                this.ReevaluateCanExecutePictureInPictureCommand();
            }
        }

        private void OnTimeChanged(object sender, DateTime e)
        {
            if (this.IsPictureInPicture)
            {
                // TimeChanged is subscribed only on the main feed, so this label tracks the main
                // feed's time while picture in picture is open, whichever player shows it.
                this.PictureInPictureTime = this._timeFormatService?.ToSmartDateTimeString(e, true, true);
            }
        }

        private void OnIsPlayingChanged(object sender, bool isPlaying)
        {
            this.IsACameraRunning = isPlaying;
        }

        /// <inheritdoc />
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // The handlers run once on the first arrival and the event is then cleared, so later
            // navigations to this page do not raise it again.
            if (this.NavigationComplete != null)
            {
                this.NavigationComplete?.Invoke(this, EventArgs.Empty);
                this.NavigationComplete = null;
            }

            // On forward navigation with video parameters the player is given the main feed;
            // coming back leaves the current rendering untouched.
            if (!parameters.IsNavigatingBack && parameters is Video.Pages.Pages.VideoPlayer.Parameters)
            {
                this.Player?.RenderVideoFeed(this._videoFeed);
            }
        }

        /// <summary>
        /// Being async void, this catches its own exceptions, because nothing could await it to
        /// observe them.
        /// </summary>
        private async void ToggleFavorite()
        {
            try
            {
                if (this._camera != null)
                {
                    // Reads the stored favorite state at tap time, and the option's Name reads the
                    // same state, so the label flips after the change.
                    if (this._favoriteOption.IsFavorite)
                    {
                        await UserSettings.Instance.RemoveFavorite(this._camera);
                    }
                    else
                    {
                        await UserSettings.Instance.AddFavorite(this._camera);
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace(
                    "An error has occurred while changing favorites",
                    e,
                    this);

                this.ToastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        /// <summary>
        /// Executes the add bookmark command.
        /// </summary>
        protected override async void ExecuteAddBookmarkCommand()
        {
            try
            {
                // The bookmark page gets the camera, the main feed's current time, and
                // StartRecording set when the feed is live.
                var p = new Video.Pages.Pages.AddBookmark.Parameters
                {
                    Cameras = new List<CameraEntity> { this._camera },
                    CurrentTime = this._videoFeed.Time,
                    StartRecording = this._videoFeed.IsLive,
                };

                // Navigates to the bookmark page by its page key.
                await this.NavigationService.NavigateAsync("{3F21D564-1676-40C6-904E-02AB5BE422AD}", p);
            }
            catch (Exception e)
            {
                // Failures are logged with camera and time and shown to the user as a generic
                // error toast.
                Application.Current.Trace(
                    "Information",
                    $"An error has occurred while " +
                    $"adding a bookmark on camera {this._camera?.Name} ({this._camera?.Id}) at {this._videoFeed?.Time}",
                    e,
                    this);

                this.ToastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        /// <summary>
        /// Called when page navigation is requesting to get camera entities.
        /// </summary>
        /// <param name="navParameters">
        /// The navigation parameters.
        /// </param>
        protected override async Task RequestCamerasFromNavigation(NavigationParameters navParameters)
        {
            if (navParameters is Video.Pages.Pages.VideoPlayer.Parameters videoParams)
            {
                // Loads the camera and its privileges with any privileges supplied by the caller.
                await this.SetCameraAsync(videoParams.CameraId, videoParams.Privileges);
            }
        }

        /// <summary>
        /// Destroys the view model.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            // very important to call base class method first
            base.Destroy(destroying);

            try
            {
                if (destroying)
                {
                    // The player is detached from the feed before the feed is disposed.
                    this._playerViewModel?.RenderVideoFeed(null);

                    if (this._videoFeed != null)
                    {
                        // Removes the same five handlers InitializeAsync attached, then disposes
                        // the feed.
                        this._videoFeed.IsLiveChanged -= this.OnIsLiveChanged;
                        this._videoFeed.CanPlaybackSet -= this.OnCanPlaybackSet;
                        this._videoFeed.CanPlayLiveSet -= this.OnCanPlayLiveSet;
                        this._videoFeed.TimeChanged -= this.OnTimeChanged;
                        this._videoFeed.IsPlayingChanged -= this.OnIsPlayingChanged;
                        this._videoFeed.Dispose();
                    }

                    this._videoFeed = null;

                    // The second feed exists only if picture in picture was opened at least once.
                    if (this._pictureInPictureVideoFeed != null)
                    {
                        this._pictureInPictureVideoFeed.IsLiveChanged -= this.OnPictureInPictureIsLiveChanged;
                        this._pictureInPictureVideoFeed.Dispose();
                        this._pictureInPictureVideoFeed = null;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors during teardown are logged and not rethrown, so base teardown has already
                // run either way.
                Application.Current.Trace(
                    "Exception while destroying VideoPlayerPage",
                    exc,
                    null);
            }
        }

        /// <summary>
        /// Build the options related to the <see cref="BaseVideoPlayerPageViewModel.VideoPlayerOptionsList"/>.
        /// </summary>
        protected override IList<IVideoPlayerExtraOptions> BuildVideoExtraOptions()
        {
            // Appends the favorite and picture in picture entries after the base options, in that
            // order.
            var videoPlayerOptions = base.BuildVideoExtraOptions();
            videoPlayerOptions.Add(this._favoriteOption);
            videoPlayerOptions.Add(this._pictureInPictureOption);
            return videoPlayerOptions;
        }

        /// <summary>
        /// An options entry whose label reads the stored favorite state on every get, so it says
        /// remove or add depending on the camera's current state.
        /// </summary>
        private class FavoriteVideoPlayerOption : VideoPlayerOptionModel
        {
            private Guid? _cameraId;

            private readonly string RemoveFromFavoriteOption = ResourcesProvider.GetString("STR_REMOVE_FAVORITE");

            private readonly string AddToFavoriteOption = ResourcesProvider.GetString("STR_ADD_FAVORITE");

            public override string Name
            {
                get => this.IsFavorite ? this.RemoveFromFavoriteOption : this.AddToFavoriteOption;
                set => base.Name = value;
            }

            /// <summary>
            /// False until SetCameraId is called; afterwards each read asks UserSettings, so
            /// changes made by ToggleFavorite show up on the next read.
            /// </summary>
            public bool IsFavorite => this._cameraId != null ? UserSettings.Instance.IsFavorite(this._cameraId.Value) : false;

            public void SetCameraId(Guid cameraId)
            {
                this._cameraId = cameraId;
                // After the assignment _cameraId always holds a value, so CanUse becomes true for
                // any id passed, Guid.Empty included.
                this.CanUse = this._cameraId != null;
            }
        }
    }
}
