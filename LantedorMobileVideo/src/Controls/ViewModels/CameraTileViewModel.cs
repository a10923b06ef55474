using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Tiles;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Xamarin.Forms;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Components;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Lantedor.Mobile.Video.Pages;
using Lantedor.Mobile.Video.VideoFeedBehaviors;
using Lantedor.Workspace.Components.Tiles;

namespace Lantedor.Mobile.Video.Controls.ViewModels
{
    /// <summary>
    /// Represents a video stream in the view.
    /// </summary>
    public class CameraTileViewModel : EntityTileViewModel, ICameraTileViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IVideoFeedFactory _videoFeedFactory;
        private readonly ICameraTileModel _cameraTileModel;

        private bool _showDebug;
        private bool _canShowTime;
        private CameraItem _cameraItem;
        private bool _showCameraName;

        private IVideoPlayerViewModel _videoPlayerViewModel;
        /// <summary>
        /// VideoPlayerViewModel
        /// </summary>
        public IVideoPlayerViewModel Player
        {
            get => _videoPlayerViewModel;
            set => this.SetProperty(ref _videoPlayerViewModel, value, OnPlayerChanged);
        }

        /// <summary>
        /// Indicates whether the tile shows the name of the camera.
        /// </summary>
        public bool ShowCameraName
        {
            get => _showCameraName;
            set => SetProperty(ref _showCameraName, value);
        }

        private bool _showTime;
        /// <summary>
        /// Indicate whether to tile should show the time.
        /// </summary>
        public bool ShowTime
        {
            get => _showTime;
            private set => this.SetProperty(ref _showTime, value);
        } 

        /// <summary>
        /// Current time of the video.
        /// </summary>
        public DateTime CurrentTime => _cameraTileModel.Time;  

        /// <summary>
        /// Describes a VideoFeed
        /// </summary>
        public IVideoFeed VideoFeed { get; private set; }

        /// <summary>
        /// The entity to be displayed in the tile.
        /// </summary>
        public override EntityItem Entity => _cameraItem;

        private CameraEntity _cameraEntity => _cameraItem?.Camera;

        /// <summary>
        /// Indicates if the player is running.
        /// </summary>
        public bool IsRunning => VideoFeed?.IsPlaying ?? false;

        /// <summary>
        /// Indicates if the tile should be pressable.
        /// </summary>
        public bool DisableLongPress { get; set; }

        /// <summary>
        /// Long press event.
        /// </summary>
        public EventHandler OnLongPress;
        /// <summary>
        ///  Called when a long press has occurred.
        /// </summary>
        public ActionCommand<TouchArgs> LongPressedCommand { get; }

        /// <summary>
        /// Played command.
        /// </summary>
        public ActionCommand PlayCommand { get; protected set; }

        /// <summary>
        /// Seek command for archive
        /// </summary>
        public ActionCommand<DateTime?> SeekCommand { get; protected set; }

        /// <summary>
        /// Pause command for archive.
        /// </summary>
        public ActionCommand PauseCommand { get; protected set; }

        /// <summary>
        /// Resume publick command.
        /// </summary>
        public ActionCommand ResumeCommand { get; protected set; }

        /// <summary>
        /// Initializes a new instance of <see cref="CameraTileViewModel"/>.
        /// </summary>
        /// <param name="entity">Contains the camera configuration.</param>
        /// <param name="buildOptions">Represents the constructed tile options.</param>
        /// <param name="navigationService">The current <see cref="INavigationService"/></param>
        /// <param name="videoFeedFactory">VideoFeedFactory, to create a video feed</param>
        /// <param name="cameraTileModel">The camera tile model.</param>
        internal CameraTileViewModel(Entity entity, ITileBuildOptions buildOptions, INavigationService navigationService, IVideoFeedFactory videoFeedFactory, ICameraTileModel cameraTileModel)
        {
            _navigationService = navigationService;
            _videoFeedFactory = videoFeedFactory;
            _cameraTileModel = cameraTileModel;
            // The model is subscribed before anything else so its changes reach the tile from the
            // start; Destroy unsubscribes before disposing it.
            _cameraTileModel.PropertyChanged += OnCameraTileModelPropertyChanged;

            // A non-camera entity gives a CameraItem over null, and later uses of _cameraEntity.Id
            // then throw.
            _cameraItem = new CameraItem(entity as CameraEntity);
            LongPressedCommand = new ActionCommand<TouchArgs>(ExecuteLongPressedCommand);
            PlayCommand = new ActionCommand(async () => await PlayAsync());
            SeekCommand = new ActionCommand<DateTime?>(async seekTime => await SeekAsync(seekTime));
            PauseCommand = new ActionCommand(async () => await PauseAsync());
            ResumeCommand = new ActionCommand(async () => await ResumeAsync());

            // Video is set up only for camera build options; with any other options VideoFeed
            // stays null and the null-conditional calls on it do nothing.
            if (buildOptions is CameraTileBuildOptions videoBuildOptions)
            {
                ShowCameraName = videoBuildOptions.ShowCameraName;
                InitializeVideo(videoBuildOptions.VideoMonitoringContext);
            }
        }

        /// <summary>
        /// Time updates raise CurrentTime only while the time is shown, so live tiles do not
        /// refresh the clock on every tick; a change to IsLive recomputes whether it is shown.
        /// </summary>
        private void OnCameraTileModelPropertyChanged(object sender, PropertyChangedEventArgs modelArgs)
        {
            switch (modelArgs.PropertyName)
            {
                case nameof(ICameraTileModel.Time):
                    if (ShowTime) RaisePropertyChanged(nameof(CurrentTime));
                    break;
                case nameof(ICameraTileModel.IsLive):
                    UpdateCanShowTime();
                    break;
            }
        }

        /// <summary>
        /// Gets whether or not we can show the time in this context.
        /// </summary>
        /// <param name="canShowTime">See <see cref="TileOptions.CanShowTime"/>.</param>
        public void CanShowTime(bool canShowTime)
        {
            _canShowTime = canShowTime;
            UpdateCanShowTime();
        }

        /// <summary>
        /// Sets the visibility of the debugging info
        /// </summary>
        /// <param name="isVisible">Indicates if the debug should be visible or not.</param>
        public void SetDebugVisibility(bool isVisible)
        {
            _showDebug = isVisible;
            Player?.SetStreamInfoVisibility(_showDebug);
        }

        /// <summary>
        /// Gets whether or not this entity is being displayed.
        /// </summary>
        /// <param name="entity">The entity to test.</param>
        /// <returns>True if the given entity is currently displayed in this tile.</returns>
        public bool IsDisplaying(Entity entity)
        {
            // Two null ids count as equal, so a null entity matches a tile that has no camera.
            return entity?.Id == _cameraEntity?.Id;
        }

        /// <summary>
        /// Starts the video stream.
        /// </summary>
        public async Task PlayAsync()
        {
            // Failures are traced as warnings and not rethrown, so a command bound to this never
            // faults the UI.
            try
            {
                await _cameraTileModel.PlayAsync();
            }
            catch (Exception e)
            {
                Application.Current.Trace("Warning", "An exception occurred while attempting to play video in cameraTile", e);
            }
        }

        /// <summary>
        /// Seek archive
        /// </summary>
        /// <param name="seekTime">Time to be seeked.</param>
        public async Task SeekAsync(DateTime? seekTime = null)
        {
            try
            {
                // With no time given, seeking goes to ten seconds before now in UTC, e.g. a call
                // at 12:00:10 UTC seeks to 12:00:00.
                await _cameraTileModel.SeekAsync(seekTime ?? DateTime.UtcNow - TimeSpan.FromSeconds(10));
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while seeking in cameraTile", exc);
            }
        }

        /// <summary>
        /// Pause archive
        /// </summary>
        public async Task PauseAsync()
        {
            try
            {
                await _cameraTileModel.PauseAsync();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while pausing in cameraTile", exc);
            }
        }

        /// <summary>
        /// Resume archive
        /// </summary>
        public async Task ResumeAsync()
        {
            try
            {
                await _cameraTileModel.ResumeAsync();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while resuming in cameraTile", exc);
            }
        }
        /// <summary>
        /// This is called when the tile is pressed and needs to show a deeper level of details.
        /// </summary>
        public override async Task TappedAsync()
        {
            try
            {
                await ShowPlayerAsync();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening video player", e, this);
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Playback control is re-enabled only when coming back from another page, since
            // OnNavigatedFrom turned it off on leaving.
            if (parameters.IsNavigatingBack)
            {
                VideoFeed?.ActivateBehavior<VideoFeedPlaybackControllerBehavior>(true);
            }

            if (Player != null)
                await Player.OnNavigatedTo(parameters);
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            // The tile's feed stops driving playback while another page, such as the full player,
            // is in front.
            VideoFeed?.ActivateBehavior<VideoFeedPlaybackControllerBehavior>(false);
            if (Player != null)
                await Player.OnNavigatedFrom(parameters);
        }

        public override void OnResume()
        {
            base.OnResume();
            Player?.OnResume();
        }

        public override void OnSleep()
        {
            base.OnSleep();
            Player?.OnSleep();
        }

        /// <summary>
        /// Shows player.
        /// </summary>
        /// <returns></returns>
        public async Task ShowPlayerAsync()
        {
            // The feed's current state is copied so the full player can open at the same live or
            // recorded position.
            var currentPlaybackState = new VideoPlaybackState();
            currentPlaybackState.SaveFrom(VideoFeed);

            var videoPlayerPageParameters = new Pages.Pages.VideoPlayer.Parameters
            {
                CameraId = _cameraEntity.Id,
                Privileges = Privileges,
                VideoPlaybackState = currentPlaybackState
            };

            await _navigationService.NavigateAsync(Pages.Pages.VideoPlayer.Id, videoPlayerPageParameters, true);
        }

        private void InitializeVideo(VideoMonitoringContext monitoringContext)
        {
            // The feed is created before the tile model gets it as its time control, so time and
            // seek calls act on this feed.
            VideoFeed = _videoFeedFactory.Create(_cameraEntity.Id, monitoringContext);
            _cameraTileModel.SetVideoTimeControl(VideoFeed);
        }

        private void ExecuteLongPressedCommand(TouchArgs touchArgs)
        {
            if (DisableLongPress) return;
            OnLongPress?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A player assigned after destruction is ignored so it never renders a feed that is being
        /// disposed.
        /// </summary>
        private void OnPlayerChanged()
        {
            if (IsDestroyed) return;
            if (Player != null)
            {
                Player.ThumbnailId = _cameraEntity.ThumbnailId;
                Player.ThumbnailSourceId = _cameraEntity.Id;
                // The thumbnail is set before the feed is rendered, and the debug setting is
                // reapplied so a new player matches the current visibility.
                Player.RenderVideoFeed(VideoFeed);
                Player.SetStreamInfoVisibility(_showDebug);
            }
        }

        private void UpdateCanShowTime()
        {
            // Time shows only when the context allows it and the video is not live, that is,
            // during recorded playback.
            ShowTime = _canShowTime && !_cameraTileModel.IsLive;
        }

        /// <summary>
        /// Disposal runs in two stages so base cleanup always happens. The player is detached from
        /// the feed and the model is released first; the feed is disposed last, after base.Destroy,
        /// so nothing still renders it.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    Player?.RenderVideoFeed(null);
                    _cameraTileModel.PropertyChanged -= OnCameraTileModelPropertyChanged;
                    _cameraTileModel.Dispose();
                }
            }
            finally
            {
                base.Destroy(destroying);
                if (destroying)
                {
                    VideoFeed?.Dispose();
                }
            }
        }
    }
}
