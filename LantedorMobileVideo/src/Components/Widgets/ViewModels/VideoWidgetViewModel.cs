/*
 * Drives a drawer widget that shows one or more camera tiles, keeping a flat tile list, a
 * two-per-page view of it for a carousel, and a shared time-control behavior for the tiles' video
 * feeds. SetManagedItem must run first: it creates the tile list and subscribes to its changes,
 * then AddManagedItem checks privileges, builds tiles and inserts them. Each change to the flat
 * list rebuilds the pages and hands their feeds to the time-control behavior, whose current page
 * follows the carousel position. Navigation events reach only the visible page's tiles, sleep and
 * resume reach every tile, and the widget action opens either the multi-camera player or the
 * single tile's player.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.MultiVideoFeedBehaviors;
using static Lantedor.Mobile.Video.Pages.Pages;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Tiles;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.Concurrent;

namespace Lantedor.Mobile.Video.Components.Widgets.ViewModels
{
    public class VideoWidgetViewModel : WidgetViewModel, IMultipleItemsWidgetViewModel
    {
        /// <summary>
        /// Page size for splitting CameraTiles into carousel pages and the limit below which a new
        /// item resets the initial playback state; with 5 tiles the pages hold indices 0-1, 2-3 and
        /// 4.
        /// </summary>
        private const int CamerasPerPage = 2;

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _pageDialogService;
        private readonly ITilesService _tilesService;

        private bool _isPtz;
        /// <summary>
        /// Last privileges passed in; reused when checking each added camera and passed on to the
        /// multi-camera player.
        /// </summary>
        private IEntitiesPrivileges _entitiesPrivileges;
        /// <summary>
        /// Index into PagedTiles of the visible page; read by the navigation handlers and copied
        /// into the time-control behavior when the page changes.
        /// </summary>
        private int _carouselPosition;
        private Icons _headerIcon;

        private ObservableCollection<CameraTileViewModel> _cameraTiles;
        private ObservableCollection<ObservableCollection<CameraTileViewModel>> _pagedTiles;
        private CameraTileViewModel _currentTile;
        private bool _isCompact;
        private ExtendedCommand _viewAllCommand;
        private bool _hasInsufficientPrivileges;

        public int CarouselPosition
        {
            get => _carouselPosition;
            set => SetProperty(ref _carouselPosition, value);
        }

        public Icons HeaderIcon
        {
            get => _headerIcon;
            set => SetProperty(ref _headerIcon, value);
        }

        /// <summary>
        /// The action is offered only when at least one tile exists and the last camera checked was
        /// not refused for lacking privileges.
        /// </summary>
        public override bool CanExecuteAction => ItemsCount > 0 && !HasInsufficientPrivileges;

        public ObservableCollection<CameraTileViewModel> CameraTiles
        {
            get => _cameraTiles;
            set => SetProperty(ref _cameraTiles, value);
        }

        public ObservableCollection<ObservableCollection<CameraTileViewModel>> PagedTiles
        {
            get => _pagedTiles;
            set => SetProperty(ref _pagedTiles, value);
        }

        public CameraTileViewModel CurrentCameraTile
        {
            get => _currentTile;
            set => SetProperty(ref _currentTile, value);
        }

        public bool IsCompact
        {
            get => _isCompact;
            set => SetProperty(ref _isCompact, value);
        }

        /// <summary>
        /// True from two tiles upward; drives the header icon, the item count text, camera name
        /// display on tiles and which player ExecuteAction opens.
        /// </summary>
        public bool HasMultipleCameras => ItemsCount > 1;

        public bool IsPtz
        {
            get => _isPtz;
            set
            {
                SetProperty(ref _isPtz, value);
                // The icon is recomputed in the setter; with several cameras the grouped icon wins
                // regardless of PTZ.
                HeaderIcon = HasMultipleCameras ? Icons.DissolveViewArchiveSearch : IsPtz ? Icons.PTZCamera : Icons.Camera;
            }
        }

        /// <summary>
        /// Zero until SetManagedItem has created CameraTiles.
        /// </summary>
        public int ItemsCount => CameraTiles?.Count ?? 0;

        /// <summary>
        /// With 3 tiles this yields "3 " followed by the localized items text; null with zero or
        /// one tile, so no extra header is shown.
        /// </summary>
        public String AdditionalHeader => HasMultipleCameras ? ItemsCount + " " + ResourcesProvider.GetString("STR_ITEMS") : null;

        public ActionCommand CarouselPageChangedCommand { get; }

        public ExtendedCommand ViewAllCommand
        {
            get => _viewAllCommand;
            set => SetProperty(ref _viewAllCommand, value);
        }

        public bool HasInsufficientPrivileges
        {
            get => _hasInsufficientPrivileges;
            set => SetProperty(ref _hasInsufficientPrivileges, value);
        }

        public override int HeightAdjustementAsSubWidget => 225;

        /// <summary>
        /// Behavior for time control of a multi video feed.
        /// </summary>
        /// <remarks>
        /// Its current page is updated in <see cref="CarouselPageChangedCommandExecute" /> when the page changes.
        /// </remarks>
        private MultiVideoFeedTimeControlBehavior _multiVideoFeedTimeControlBehavior = new MultiVideoFeedTimeControlBehavior();

        public VideoWidgetViewModel(IWorkspaceSecurityCenterClient scClient,
                                    INavigationService navigationService,
                                    ITilesService tilesService,
                                    IPageDialogService pageDialogService,
                                    IExternalModuleActionService externalModuleActionService) : base(scClient, pageDialogService, externalModuleActionService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _tilesService = tilesService;

            CarouselPageChangedCommand = new ActionCommand(CarouselPageChangedCommandExecute);

            // The View All command is added to the inherited command list and also exposed through
            // ViewAllCommand.
            _commands.Add(ViewAllCommand = new ExtendedCommand("Str_ViewAll", OnCommandLaunchMultiTiles));
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            // The stored position may point past the pages, or no pages may exist yet; only the
            // visible page's tiles are notified.
            if (PagedTiles == null || PagedTiles.Count <= _carouselPosition)
                return;
            // Each tile's handler is started without being awaited, so this method returns before
            // the tiles finish.
            PagedTiles[_carouselPosition].ForEach(cam => cam.OnNavigatedFrom(parameters).FireAndForget());
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            if (PagedTiles == null || PagedTiles.Count <= _carouselPosition)
                return;
            PagedTiles[_carouselPosition].ForEach(cam => cam.OnNavigatedTo(parameters).FireAndForget());
        }

        /// <summary>
        /// Add items to be managed
        /// </summary>
        /// <param name="managedItem">managed items can be entity, guid or any object</param>
        /// <param name="entitiesPrivileges">Privileges containing privileges for each entity</param>
        public async Task AddManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, WidgetInsertMode insertMode)
        {
            // CameraTiles must already exist, as SetManagedItem creates it before calling here;
            // the camera is resolved, checked for privileges, turned into a tile if no tile shows
            // it yet, and placed according to insertMode.
            _entitiesPrivileges = entitiesPrivileges;
            var camera = await ExtractEntityAsync<CameraEntity>(managedItem);
            // Default header, kept when the item does not resolve to a camera or when several
            // cameras are shown.
            var header = ResourcesProvider.GetString("STR_CAMERAS");

            if (camera != null)
            {
                IsPtz = camera.CameraSubType == "PTZCamera";

                // check if the user have the required permissions
                if (_entitiesPrivileges != null && _entitiesPrivileges.ContainsEntity(camera))
                {
                    // A refusal needs an entry for this camera that grants neither of the two
                    // privileges; then the camera name and a locked icon are shown and the method
                    // returns before a tile is built or the final header and icon lines run.
                    var entityPrivileges = _entitiesPrivileges.PrivilegeData.FirstOrDefault(x => x.Entity == camera);
                    if (entityPrivileges != null && !entityPrivileges.HasGrantedPrivilege("{b1e51df7-a180-4cde-90c7-6f925b819838}") && !entityPrivileges.HasGrantedPrivilege("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}"))
                    {
                        Header = camera.Name;
                        HeaderIcon = Icons.CameraLocked;
                        HasInsufficientPrivileges = true;
                        return;
                    }
                    // Cleared again so a permitted camera re-enables the action after an earlier
                    // refusal.
                    HasInsufficientPrivileges = false;
                }

                // Duplicate guard: a camera already shown by a tile is not added again, but tile
                // name display and the header still update below.
                if (CameraTiles.FirstOrDefault(cameraTile => cameraTile.IsDisplaying(camera)) == null)
                {
                    // The cast gives null if the service returns another tile type, in which case
                    // nothing is added.
                    var tile = await _tilesService.BuildTile(camera, new CameraTileBuildOptions { VideoMonitoringContext = VideoMonitoringContext.Drawer }) as CameraTileViewModel;
                    if (tile != null)
                    {
                        // The tile gets the privilege entry whose entity it displays.
                        tile.Privileges = entitiesPrivileges.PrivilegeData.FirstOrDefault(entityPrivilegeData => tile.IsDisplaying(entityPrivilegeData.Entity as Entity));
                        tile.DisableLongPress = true;

                        // Live playback unless the item is VideoWidgetData carrying a seek time.
                        DateTime? currentTime = default;
                        if (managedItem is VideoWidgetData widgetData)
                        {
                            currentTime = widgetData.SeekTime;
                        }

                        // The initial playback state is reset only while fewer than two tiles
                        // exist, so only the first two items added set the start time; a third
                        // item sees Count 2 and its seek time is not applied here.
                        if (CameraTiles.Count < CamerasPerPage)
                        {
                            SetMultiVideoInitialPlaybackStateAsync(currentTime);
                        }

                        // Insert puts the new tile first and makes it current; Append keeps the
                        // first tile current. Either change fires OnCameraTilesChanged, which
                        // rebuilds the pages.
                        switch (insertMode)
                        {
                            case WidgetInsertMode.Append:
                                CameraTiles.Add(tile);
                                CurrentCameraTile = CameraTiles.FirstOrDefault();
                                break;

                            case WidgetInsertMode.Insert:
                                CameraTiles.Insert(0, tile);
                                CurrentCameraTile = tile;
                                break;

                            default:
                                break;
                        }
                    }
                    // HasMultipleCameras is computed, so its change is announced by hand.
                    RaisePropertyChanged(nameof(HasMultipleCameras));
                }

                // Names appear on every tile only when several are shown, since the header then no
                // longer names one camera.
                CameraTiles.ToList().ForEach(cameraTile => cameraTile.ShowCameraName = HasMultipleCameras);

                if (!HasMultipleCameras)
                {
                    header = camera.Name;
                }
            }

            // Same icon rule as the IsPtz setter, applied again because the tile count may have
            // changed.
            HeaderIcon = HasMultipleCameras ? Icons.DissolveViewArchiveSearch : IsPtz ? Icons.PTZCamera : Icons.Camera;
            Header = header;
        }

        /// <summary>
        /// Resolution errors are traced and yield false instead of propagating.
        /// </summary>
        public async Task<bool> Contains(object item)
        {
            CameraEntity camera = null;
            try
            {
                camera = await ExtractEntityAsync<CameraEntity>(item);
            }
            catch (Exception e)
            {
                var entity = item as Entity;
                Xamarin.Forms.Application.Current.Trace("Debug", $"Error while retrieving camera {entity?.Name} ({entity?.Id})", e, caller: this, methodName: nameof(Contains));
            }

            if (camera != null)
            {
                return CameraTiles.Any(cameraTile => cameraTile.IsDisplaying(camera));
            }
            return false;
        }

        public override bool ExecuteAction()
        {
            // The base result is returned unchanged unless the action is possible; then a launch
            // starts in the background and true is returned at once, with launch failures only
            // traced.
            var result = base.ExecuteAction();
            if (CanExecuteAction)
            {
                if (HasMultipleCameras)
                {
                    LaunchMultiTilesAsync().OnException(e => Xamarin.Forms.Application.Current.Trace("An exception has occurred while launching multi tiles", e, caller: null)).FireAndForget();
                    result = true;
                }
                else
                {
                    LaunchVideoPlayerAsync().OnException(e => Xamarin.Forms.Application.Current.Trace("An exception has occurred while launching video player", e, caller: null)).FireAndForget();
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Only a move to full screen with no tiles is refused; every other state is allowed.
        /// </summary>
        public override bool PreSlide(DrawerState neededState)
        {
            var result = true;
            switch (neededState)
            {
                case DrawerState.FullScreen:
                    if (CameraTiles.Count == 0)
                    {
                        result = false;
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            IsCompact = isCompact;
            IsHeaderVisible = !isCompact;
            _entitiesPrivileges = entitiesPrivileges;
            // A new list replaces the old one, and it must be subscribed before AddManagedItem so
            // that the first tile triggers paging.
            CameraTiles = new ObservableCollection<CameraTileViewModel>();
            CameraTiles.CollectionChanged += OnCameraTilesChanged;
            await AddManagedItem(managedItem, entitiesPrivileges, WidgetInsertMode.Append);
            // The base always receives false for compact, whatever was passed in.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Unlike the navigation handlers, sleep and resume go to the tiles on every page.
            PagedTiles?.ForEach(page => page.ForEach(cam => cam.OnResume()));
        }

        public override void OnSleep()
        {
            base.OnSleep();
            PagedTiles?.ForEach(page => page.ForEach(cam => cam.OnSleep()));
        }

        private void CarouselPageChangedCommandExecute()
        {
            // Ignored while no pages exist; otherwise the behavior learns which page of feeds is
            // visible.
            if (PagedTiles == null || PagedTiles.Count == 0)
                return;

            _multiVideoFeedTimeControlBehavior.CurrentPage = _carouselPosition;
        }

        private void OnCameraTilesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each tile is paired with its index and grouped by integer division: indices 0 and 1
            // form page 0, index 2 starts page 1. The whole page list is rebuilt on every change,
            // removals included.
            var pages = CameraTiles.Select((x, i) => new { x, i }).GroupBy(xi => xi.i / CamerasPerPage, xi => xi.x).Select(g => new ObservableCollection<CameraTileViewModel>(g));
            PagedTiles = new ObservableCollection<ObservableCollection<CameraTileViewModel>>(pages);

            // The behavior must get the new feed pages after each rebuild to stay aligned with
            // PagedTiles.
            UpdateInitialVideoFeedPages();
        }

        private async Task LaunchMultiTilesAsync()
        {
            var entities = CameraTiles.Select(cameraTile => cameraTile.Entity.Entity).ToList();

            // The shared playback state is copied so the multi-camera player opens at the same
            // time and play state.
            var videoPlaybackState = new VideoPlaybackState();
            videoPlaybackState.SaveFrom(_multiVideoFeedTimeControlBehavior);

            var multiTilePageParameters = new MultiVideoPlayer.Parameters()
            {
                Entities = entities,
                VideoPlaybackState = videoPlaybackState,
                Privileges = _entitiesPrivileges
            };

            // The player is shown modally with the entities in tile order.
            await _navigationService.NavigateAsync(MultiVideoPlayer.Id, multiTilePageParameters, useModalNavigation: true, animated: true);
        }

        private async Task LaunchVideoPlayerAsync()
        {
            try
            {
                // Only the current tile's player opens; exceptions are traced here and not
                // rethrown.
                await CurrentCameraTile?.ShowPlayerAsync();
            }
            catch (Exception exc)
            {
                Xamarin.Forms.Application.Current.Trace("An exception has occurred while launching video player from VideoWidget", exc, this);
            }
        }

        protected override Task<T> ExtractEntityAsync<T>(object value)
        {
            // VideoWidgetData wraps a camera plus a seek time, so the camera is unwrapped before
            // base resolution; other values pass through as they are.
            if (value is VideoWidgetData videoWidgetData)
            {
                return base.ExtractEntityAsync<T>(videoWidgetData.Camera);
            }

            return base.ExtractEntityAsync<T>(value);
        }

        private void SetMultiVideoInitialPlaybackStateAsync(DateTime? time)
        {
            var isLive = time == null;
            // Playing state that is live when no time is given, otherwise played back from that
            // time.
            var videoPlaybackState = new VideoPlaybackState()
            {
                IsPlaying = true,
                IsLive = isLive
            };

            if (!isLive)
            {
                // time is non-null here because isLive is false.
                videoPlaybackState.Time = (DateTime) time;
            }

            _multiVideoFeedTimeControlBehavior.SetInitialPlaybackState(videoPlaybackState);
        }

        private void UpdateInitialVideoFeedPages()
        {
            // One feed list per page, in the same layout as PagedTiles.
            var videoFeedPages = new List<IList<IVideoFeed>>();
            foreach (var page in PagedTiles)
            {
                var videoFeedPage = page.Select(camera => camera.VideoFeed).ToList();
                videoFeedPages.Add(videoFeedPage);
            }

            _multiVideoFeedTimeControlBehavior.SetInitialVideoFeedPages(videoFeedPages.ToList());
        }

        /// <summary>
        /// Handler for the View All command; every exception is caught so a failure becomes a trace
        /// and an error alert instead of escaping the async void method.
        /// </summary>
        private async void OnCommandLaunchMultiTiles()
        {
            try
            {
                await LaunchMultiTilesAsync();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while launching multi tiles", e, this);
                await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR"), ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"), ResourcesProvider.GetString("STR_OK"));
            }
        }

        protected override void Destroy(bool destroying)
        {
            // The finally block runs base.Destroy even if disposing the behavior or destroying a
            // tile throws.
            try
            {
                if (destroying)
                {
                    _multiVideoFeedTimeControlBehavior?.Dispose();
                    _multiVideoFeedTimeControlBehavior = null;

                    if (CameraTiles != null)
                    {
                        foreach (var child in CameraTiles)
                        {
                            child.Destroy();
                        }

                        // Unsubscribing before Clear keeps the clear from rebuilding pages and
                        // calling into the behavior, which is already null by now.
                        CameraTiles.CollectionChanged -= OnCameraTilesChanged;

                        _cameraTiles.Clear();
                        _cameraTiles = null;
                        // Fields are cleared directly, so no property change notifications are
                        // raised during teardown.
                        _pagedTiles = null;
                    }
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
    }
}
