/*
 * Shows several live or recorded camera feeds at once as a carousel of pages, each holding up to
 * the per-page maximum from persistent settings, and lets the user add, remove, bookmark and
 * snapshot cameras. Cameras arrive either from navigation parameters or from an entity picker, and
 * pass through UpdatePagedTiles, which builds tiles, fills pages and then calls
 * UpdateTitleAndTiles. That step compacts the pages and hands each page's video feeds to three
 * shared behaviors for time control, timeline events and recording. The carousel position drives
 * those behaviors' current page, which tiles accept long presses, and whether bookmark and
 * snapshot options are offered.
 */
using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.MultiVideoFeedBehaviors;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Tiles;
using Lantedor.Workspace.SecurityCenterClient;
using Prism.Services;
using ActionSheetButton = Lantedor.Mobile.Core.Services.ActionSheetButton;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using EntityBrowserSelection = Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection;
using IPageDialogService = Lantedor.Mobile.Core.Services.IPageDialogService;

namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    public class MultiVideoPlayerPageViewModel : BaseVideoPlayerPageViewModel
    {
        /// <summary>
        /// Key under which the entity browser stores the last root area; after the first add it is
        /// also where the browser starts.
        /// </summary>
        private const string LastRootAreaEntityKey = "MultiVideoPlayer";
        private readonly ITilesService _tilesService;
        private readonly IAllowedEntityTypeService _allowedEntityTypeService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly ICameraExtractorService _cameraExtractorService;
        /// <summary>
        /// Cleared in the finally block of ExecuteAddCameraCommand, so only the first picker
        /// opening starts from "AreaView".
        /// </summary>
        private bool _isFirstTimeAddingCamera = true;
        /// <summary>
        /// Single-slot gate held while cameras are being picked and applied, and while back
        /// navigation forwards OnNavigatedTo to tiles, so those two never run over each other.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        private bool _areDebugInfoShown;
        private bool _showEntityName;
        /// <summary>
        /// Entities currently shown. Adding cameras replaces the whole list, and removing a tile
        /// removes its entity from it.
        /// </summary>
        private List<Entity> _entities;
        private List<Guid> _lastSelectedItems;
        private CancellationTokenSource _cancellationToken;
        private string _titleFromNavigationParameters;
        /// <summary>
        /// Consumed once, by the first rearrange that gets isInitialTiles set, and then set to
        /// null.
        /// </summary>
        private VideoPlaybackState _initialVideoPlaybackState;

        /// <summary>
        /// All three behaviors receive the same list of feed pages and the same current page, so
        /// they always refer to the same layout.
        /// </summary>
        private MultiVideoFeedTimeControlBehavior _multiVideoFeedTimeControlBehavior = new MultiVideoFeedTimeControlBehavior();
        private MultiVideoFeedTimelineEventsSourceBehavior _multiVideoFeedTimelineEventsSourceBehavior = new MultiVideoFeedTimelineEventsSourceBehavior();
        private MultiVideoFeedRecordingBehavior _multiVideoFeedRecordingBehavior = new MultiVideoFeedRecordingBehavior();

        /// <summary>
        /// True when the navigation parameters carried LastSelectedItems. Adding cameras then goes
        /// through the entity selection page with a selection delegate instead of the entity
        /// browser.
        /// </summary>
        private bool IsMapNavigation => _lastSelectedItems != null;

        private int _carouselPosition;
        public int CarouselPosition
        {
            get => _carouselPosition;
            set => SetProperty(ref _carouselPosition, value);
        }

        protected override string PageNameForTrace => "Multi-Video Player Page";
        protected override bool CanUseRecordingOption => false;

        /// <summary>
        /// Outer collection is the carousel pages and each inner collection is the tiles on one
        /// page. ReArrangePagedTiles removes empty pages.
        /// </summary>
        private ObservableCollection<ObservableCollection<CameraTileViewModel>> _pagedTiles = new ObservableCollection<ObservableCollection<CameraTileViewModel>>();
        public ObservableCollection<ObservableCollection<CameraTileViewModel>> PagedTiles
        {
            get => _pagedTiles;
            set => SetProperty(ref _pagedTiles, value);
        }

        /// <summary>
        /// Set while the remove-camera action sheet is open, so the carousel stays on the page of
        /// the pressed tile.
        /// </summary>
        private bool _lockScroll;
        public bool LockScroll
        {
            get => _lockScroll;
            set => SetProperty(ref _lockScroll, value);
        }

        /// <summary>
        /// True only when some tile on the visible page has this privilege granted. An out-of-range
        /// carousel position or a tile with no privileges counts as not granted.
        /// </summary>
        protected override bool CanAddBookmark => PagedTiles.ElementAtOrDefault(_carouselPosition)?.Any(
            tile => tile.Privileges?.HasGrantedPrivilege("{47fab8f5-db1a-4754-aa89-4da5d01c10ff}") ?? false
        ) ?? false;

        /// <summary>
        /// Same check as CanAddBookmark against a different privilege identifier, limited to the
        /// tiles on the visible page.
        /// </summary>
        protected override bool CanTakeSnapshot => PagedTiles.ElementAtOrDefault(_carouselPosition)?.Any(
            tile => tile.Privileges?.HasGrantedPrivilege("09f6cec5-c339-4248-b675-3ef52fd5883a") ?? false
        ) ?? false;

        public ActionCommand AddCameraCommand { get; }
        public ActionCommand FullscreenCommand { get; }
        public ActionCommand CarouselPageChangedCommand { get; }

        public MultiVideoPlayerPageViewModel(
            IWorkspaceSecurityCenterClient scClient,
            INavigationService navigationService,
            ITilesService tilesService,
            IToastMessageService toastMessageService,
            IPageDialogService pageDialogService,
            IAllowedEntityTypeService allowedEntityTypeService,
            IPersistentSettingsService persistentSettingsService,
            IEventAggregator eventAggregator,
            ICameraExtractorService cameraExtractorService
        )
            : base(scClient, navigationService, toastMessageService, eventAggregator)
        {
            _tilesService = tilesService;
            _allowedEntityTypeService = allowedEntityTypeService;
            _pageDialogService = pageDialogService;
            _persistentSettingsService = persistentSettingsService;
            _cameraExtractorService = cameraExtractorService;

            // Time-control events drive the bookmark option layout and the IsACameraRunning flag.
            // Destroy unsubscribes them.
            _multiVideoFeedTimeControlBehavior.IsLiveChanged += OnIsLiveChanged;
            _multiVideoFeedTimeControlBehavior.IsPlayingChanged += OnIsPlayingChanged;

            // ObservesProperty re-queries AddCameraCanExecute whenever IsBusy changes, so the
            // command is disabled during a pending add.
            AddCameraCommand = new ActionCommand(ExecuteAddCameraCommand, AddCameraCanExecute)
                .ObservesProperty(() => IsBusy);

            FullscreenCommand = new ActionCommand(ExecuteFullscreenCommand);
            CarouselPageChangedCommand = new ActionCommand(CarouselPageChangedCommandExecute);
        }

        private void OnIsLiveChanged(object sender, bool isLive)
        {
            // The bookmark option shows as a control while the feed is live, and in landscape
            // whatever the playback mode.
            AddBookmarkOption.ShowAsControl = isLive || IsLandscape;
        }

        private void OnIsPlayingChanged(object sender, bool isPlaying)
        {
            IsACameraRunning = isPlaying;
        }

        /// <summary>
        /// Runs after the base class assigns PlayerControls. The controls are then pointed at the
        /// multi-feed behaviors, so scrubbing and timeline events act on the whole current page.
        /// </summary>
        protected override void OnPlayerControlsSet()
        {
            base.OnPlayerControlsSet();
            PlayerControls?.SetTimelineEventsSource(_multiVideoFeedTimelineEventsSourceBehavior);
            PlayerControls?.SetVideoTimeControl(_multiVideoFeedTimeControlBehavior);
        }

        protected override async void ExecuteAddBookmarkCommand()
        {
            // The bookmark covers every camera on the visible page, not only one tile.
            var cameras = PagedTiles[_carouselPosition]?.Select(camera => camera.Entity.Entity).Cast<CameraEntity>();

            try
            {
                // StartRecording follows the live state, so a bookmark taken while live also asks
                // for recording to start and one taken during playback does not.
                var parameters = new Pages.AddBookmark.Parameters
                {
                    Cameras = cameras?.ToList(),
                    CurrentTime = _multiVideoFeedTimeControlBehavior.Time,
                    StartRecording = _multiVideoFeedTimeControlBehavior.IsLive
                };
                // Navigates to the add-bookmark page, which is identified by this string key.
                await NavigationService.NavigateAsync("{3F21D564-1676-40C6-904E-02AB5BE422AD}", parameters);
            }
            catch (Exception e)
            {
                Application.Current.Trace(
                    "Information",
                    "An error has occurred while " +
                    $"adding a bookmark on camera(s) {cameras?.ToList()?.Select(x => x.Name + Environment.NewLine)} " +
                    $"({cameras?.ToList()?.Select(x => x.Id.ToString() + Environment.NewLine)}) at ",
                    e, this);

                // The user gets a generic failure toast; details go only to the trace.
                ToastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        private bool AddCameraCanExecute()
        {
            return !IsBusy;
        }

        /// <summary>
        /// Bound to the carousel's page-changed event. Does nothing once the view model is
        /// destroyed.
        /// </summary>
        private void CarouselPageChangedCommandExecute()
        {
            if (IsDestroyed)
            {
                return;
            }

            try
            {
                // The three behaviors are moved to the new page together so time, timeline and
                // recording stay on the same set of feeds.
                var newPage = CarouselPosition;
                _multiVideoFeedTimeControlBehavior.CurrentPage = newPage;
                _multiVideoFeedTimelineEventsSourceBehavior.CurrentPage = newPage;
                _multiVideoFeedRecordingBehavior.CurrentPage = newPage;

                // Only tiles on the visible page respond to long press, so hidden tiles cannot
                // open the remove dialog.
                for (int i = 0; i < PagedTiles.Count; i++)
                {
                    if (i == newPage)
                    {
                        PagedTiles[i].ForEach(tile => tile.DisableLongPress = false);
                    }
                    else
                    {
                        PagedTiles[i].ForEach(tile => tile.DisableLongPress = true);
                    }
                }

                // Bookmark and snapshot availability depend on the privileges of the visible
                // page's tiles, so they must be recomputed after the page changes.
                ReevaluateCanUseAddBookmarkCommand();
                ReevaluateCanUseTakeSnapshotCommand();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Error on carousel page changed", exc);
            }
        }

        /// <summary>
        /// Lets the user pick cameras and applies the result. The tiles are rebuilt only when the
        /// picked set differs from the current one and is not empty.
        /// </summary>
        private async void ExecuteAddCameraCommand()
        {
            List<Entity> selectedCameras = new List<Entity>();
            try
            {
                if (!IsMapNavigation)
                {
                    // The allowed camera-related entity types are used as both the default types
                    // and the multi-selectable types in the browser.
                    var allowedEntityTypes = _allowedEntityTypeService.RetrieveFrom(EntityTypeTemplateHelper.CameraEventFilterEntityTypeTemplate).ToList();

                    // Filter settings come from persistent settings and are written back after the
                    // browser returns, so the next opening keeps the user's last filter. The
                    // currently shown cameras are preselected.
                    var parameters =
                        new EntityBrowserSelection.Parameters
                        {
                            SelectedEntityTypes = _persistentSettingsService.MultiVideoAddCameraEntityTypesFilter,
                            ShowOfflineEntities = _persistentSettingsService.MultiVideoAddCameraShowOfflineEntities,
                            InitialSelection = _entities?.Select(x => x.Id)?.Distinct()?.ToList(),
                            DefaultEntityTypes = allowedEntityTypes,
                            MultiSelectableEntityTypes = allowedEntityTypes,
                            SaveToRootAreaEntityKey = LastRootAreaEntityKey,
                            StartFromRootAreaEntityKey = _isFirstTimeAddingCamera ? "AreaView" : LastRootAreaEntityKey
                        };

                    // IsBusy disables AddCameraCommand while the picker is open. Both are reset in
                    // the finally block.
                    IsBusy = true;
                    await _semaphoreSlim.WaitAsync();
                    // Waits until the browser page returns its result, then reads the selected
                    // entities and the filter state.
                    var result = (await NavigationService.NavigateAsyncWithResult<EntityBrowserSelection.Results>(EntityBrowserSelection.Id, parameters)).Result;
                    List<Entity> selectedEntities = result.Entities;

                    _persistentSettingsService.MultiVideoAddCameraShowOfflineEntities = result.FilterShowOfflineEntities;
                    _persistentSettingsService.MultiVideoAddCameraEntityTypesFilter = result.FilterSelectedEntityType;

                    if (selectedEntities != null)
                    {
                        // The picked entities go through the camera extractor, and only the
                        // CameraEntity results are kept.
                        var cameras = await _cameraExtractorService.ExtractCamerasAsync(selectedEntities);

                        if (cameras != null)
                        {
                            selectedCameras = new List<Entity>(cameras.OfType<CameraEntity>());
                        }

                        // A non-empty pick with no cameras in it gets a toast. An empty pick falls
                        // through to the warning below.
                        if (selectedEntities.Any() && !selectedCameras.Any())
                        {
                            ToastService.DisplayShortToast(ResourcesProvider.GetString("STE_LABEL_NO_CAMERAS_FOUND"));
                        }
                    }
                }

                else
                {
                    // Map branch: the selection delegate gets the map's last selected items, the
                    // current entity ids and the allowed types.
                    IsBusy = true;
                    await _semaphoreSlim.WaitAsync();
                    var allowedEntityTypes = EntityTypesHelper.EntityTypesToType(EntityTypeTemplateHelper.CameraEventFilterEntityTypeTemplate);
                    var parameters = new EntitySelection.Parameters
                    {
                        ElementSelectionHandler = new EntitiesSelectionPageDelegate(_lastSelectedItems, _entities.Select(x => x.Id).OfType<object>().ToList(), allowedEntityTypes)
                    };
                    // Only results that are Entity instances are kept. Other objects returned by
                    // the selection page are dropped.
                    selectedCameras = (await NavigationService.NavigateAsyncWithResult<List<object>>(EntitySelection.Id, parameters)).Result.OfType<Entity>().ToList();
                }

                // Applies when at least one pick is new or fewer cameras are picked than shown,
                // and the pick is not empty. Example: shown {A,B,C}; picking {A,B} applies (C
                // removed), {A,D} applies (D added), and {A,B,C} changes nothing.
                if ((selectedCameras.Where(selected => !(_entities?.Select(ent => ent.Id).Contains(selected.Id) ?? false)).Count() > 0 || selectedCameras.Count < (_entities?.Count ?? 0)) && selectedCameras.Count > 0)
                {
                    _entities = selectedCameras;
                    await UpdatePagedTiles(selectedCameras);
                }
                else if (selectedCameras?.Count == 0)
                {
                    // Reached when the picker returns no cameras at all, including after the toast
                    // above.
                    ToastService.DisplayLongToast(ResourcesProvider.GetString("STR_WARNING_NO_CAMERAS_SELECTED"));
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("A error has occurred while adding cameras to layout", e, this);
            }
            finally
            {
                // Runs on success and failure alike, so the command is re-enabled and the gate
                // reopened after any attempt.
                IsBusy = false;
                _semaphoreSlim.Release();
                _isFirstTimeAddingCamera = false;
            }
        }

        /// <summary>
        /// The top bar is hidden exactly when fullscreen is on.
        /// </summary>
        private void ExecuteFullscreenCommand()
        {
            IsFullscreen = !IsFullscreen;
            IsTopBarVisible = !IsFullscreen;
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise it queries privileges for all entities
        /// with a single call.
        /// </summary>
        private async Task<IEntitiesPrivileges> GetEntitiesPrivilegesAsync(IList<Entity> entities)
        {
            if (entities == null || entities.Count == 0)
            {
                return null;
            }

            IList<Guid> privilegesGuid = new List<Guid>();
            // Collects the union of privilege ids for each entity type PrivilegeHelper knows.
            // Types it does not know add nothing, and the union keeps each id once.
            entities.ForEach(entity => { if (PrivilegeHelper.TryGetPrivilegesGuids(entity.EntityType, out var guids)) privilegesGuid = privilegesGuid.Union(guids).ToList(); });
            return await PrivilegeHelper.GetEntitiesPrivileges(entities.ToList<object>(), privilegesGuid.ToList());
        }

        /// <summary>
        /// Long press is the only tile event this page listens to. Every subscribed tile must be
        /// unsubscribed when removed.
        /// </summary>
        private void SubscribeCameraTile(CameraTileViewModel cameraTile)
        {
            if (cameraTile != null)
            {
                cameraTile.OnLongPress += OnCameraTileLongPress;
            }
        }

        private void UnSubscribeCameraTile(CameraTileViewModel cameraTile)
        {
            if (cameraTile != null)
            {
                cameraTile.OnLongPress -= OnCameraTileLongPress;
            }
        }

        /// <summary>
        /// Ignored while the page is not displayed. Otherwise it offers to remove the pressed tile
        /// through an action sheet titled with the camera name.
        /// </summary>
        private async void OnCameraTileLongPress(object sender, EventArgs e)
        {
            if (!IsDisplayed) return;

            LockScroll = true;
            CameraTileViewModel cameraTile = sender as CameraTileViewModel;
            if (cameraTile == null)
            {
                return;
            }

            try
            {
                IActionSheetButton removeCamera = ActionSheetButton.CreateButton(ResourcesProvider.GetString("STR_REMOVE_CAMERA"), () =>
                {
                    OnCameraTileRemoveRequested(cameraTile);
                });

                // Cancel does nothing; closing the sheet ends the await below.
                IActionSheetButton cancel = ActionSheetButton.CreateButton(ResourcesProvider.GetString("STR_CANCEL"), () =>
                {
                });

                await _pageDialogService.DisplayActionSheetAsync(cameraTile.Entity.Name, removeCamera, cancel);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Error trying to show Remove Camera dialog", exc);
            }
            finally
            {
                // Runs after the sheet closes or fails, so the carousel can scroll again.
                LockScroll = false;
            }
        }

        /// <summary>
        /// Removes one tile and its entity, stops the tile's playback, then re-titles and compacts
        /// the pages.
        /// </summary>
        private void OnCameraTileRemoveRequested(CameraTileViewModel cameraTile)
        {
            // Only the first page containing the tile is changed, and a page left empty is dropped
            // at once.
            foreach (var page in PagedTiles)
            {
                var tile = page.FirstOrDefault(x => x.Equals(cameraTile));

                if (tile != null)
                {
                    page.Remove(tile);

                    if (page.Count == 0)
                    {
                        PagedTiles.Remove(page);
                    }

                    break;
                }
            }

            // The entity is matched through the tile's IsDisplaying check rather than by
            // reference.
            var currentEntity = _entities.FirstOrDefault(entity => cameraTile.IsDisplaying(entity));

            if (currentEntity != null)
            {
                _entities.Remove(currentEntity);
            }

            // Pausing is not awaited; the tile is unsubscribed right away so it can raise no
            // further long presses.
            cameraTile.PauseAsync().FireAndForget();
            UnSubscribeCameraTile(cameraTile);

            // Moves tiles from the last pages to fill the gap and gives the behaviors the new page
            // layout.
            UpdateTitleAndTiles();
        }

        /// <summary>
        /// Rearrange the pages so they are full based on the number desired
        /// cameras per pages in the setting 
        /// </summary>
        private void ReArrangePagedTiles(bool isInitialTiles = false)
        {
            // Pages emptied by moving tiles are collected here and only removed after the loop,
            // because PagedTiles is being enumerated.
            var emptyPages = new List<ICollection<CameraTileViewModel>>();

            foreach (var page in PagedTiles)
            {
                // Tiles are always pulled from the last non-empty page, taking that page's first
                // tile.
                var lastPage = PagedTiles.LastOrDefault(x => x.Count > 0);

                // Example with a maximum of 4 and pages [3,1,1]: page 0 takes the tile from page
                // 2, which becomes empty, and page 1 is then the last non-empty page. Page 1
                // cannot pull from itself, so the result is [4,1].
                while (page.Count < _persistentSettingsService.MaxCamerasPerPage)
                {
                    // Stops filling a page when no non-empty page remains, when the source would
                    // be the page itself, or when the page was already emptied as a source.
                    if (!(lastPage != null && lastPage != page) || emptyPages.Contains(page))
                    {
                        break;
                    }

                    var tile = lastPage.FirstOrDefault();

                    if (tile != null)
                    {
                        page.Add(tile);
                        lastPage.Remove(tile);

                        // After a source page empties, the next non-empty page from the end
                        // becomes the source.
                        if (lastPage.Count == 0)
                        {
                            emptyPages.Add(lastPage);
                            lastPage = PagedTiles.LastOrDefault(x => x.Count > 0);
                        }
                    }
                }
            }

            foreach (var emptyPage in emptyPages)
            {
                PagedTiles.Remove((ObservableCollection<CameraTileViewModel>)emptyPage);
            }

            // Builds one list of video feeds for each remaining page, in carousel order, for the
            // three behaviors.
            var playableFeeds = new List<IList<IVideoFeed>>();

            foreach (var page in PagedTiles)
            {
                var playableFeedPage = page.Select(camera => camera.VideoFeed).ToList();
                playableFeeds.Add(playableFeedPage);
            }

            // The first layout also applies the playback state passed in by navigation, then
            // clears it so later layouts do not apply it again.
            if (isInitialTiles)
            {
                _multiVideoFeedTimeControlBehavior.SetInitialVideoFeedPages(playableFeeds);
                _multiVideoFeedTimeControlBehavior.SetInitialPlaybackState(_initialVideoPlaybackState);
                _initialVideoPlaybackState = null;
            }
            else
            {
                _multiVideoFeedTimeControlBehavior.SetVideoFeedPages(playableFeeds);
            }

            // The timeline and recording behaviors get the same page lists on every rearrange.
            _multiVideoFeedTimelineEventsSourceBehavior.SetVideoFeedPages(playableFeeds);
            _multiVideoFeedRecordingBehavior.SetVideoFeedPages(playableFeeds);
        }

        private void UpdateTitleAndTiles(bool isInitialTiles = false)
        {
            // A title passed by navigation wins. Otherwise the title is the total tile count
            // across all pages followed by the STR_CAMERAS resource text.
            var title = !string.IsNullOrEmpty(_titleFromNavigationParameters)
                ? _titleFromNavigationParameters
                : string.Format("{0} {1}", PagedTiles?.SelectMany(x => x).Count() ?? 0, ResourcesProvider.GetString("STR_CAMERAS"));
            Title = title;

            ReArrangePagedTiles(isInitialTiles);
        }

        /// <summary>
        /// Reads the page parameters before the base initialization runs. A missing playback state
        /// becomes a new default one.
        /// </summary>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            if (parameters is Pages.MultiVideoPlayer.Parameters pageParameters)
            {
                _initialVideoPlaybackState = pageParameters?.VideoPlaybackState ?? new VideoPlaybackState();
                _lastSelectedItems = pageParameters.LastSelectedItems;
                _showEntityName = pageParameters.ShowEntityName;
                _titleFromNavigationParameters = pageParameters.Title;
            }

            // The multi-feed recording behavior is registered as the page's video recorder before
            // base initialization.
            SetVideoRecorder(_multiVideoFeedRecordingBehavior);

            await base.InitializeAsync(parameters);
        }

        /// <summary>
        /// Only back navigation is handled here. It runs under the gate so it cannot overlap a
        /// camera add.
        /// </summary>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            try
            {
                await _semaphoreSlim.WaitAsync();

                if (parameters.IsNavigatingBack)
                {
                    // Forwards OnNavigatedTo to the tiles on the time-control behavior's current
                    // page at the same time, and waits for all of them.
                    var navigateToTasks = PagedTiles[_multiVideoFeedTimeControlBehavior.CurrentPage]
                                      ?.Select(async cameraTile =>
                                      {
                                          await cameraTile.OnNavigatedTo(parameters);
                                      })
                                      .ToList();

                    await Task.WhenAll(navigateToTasks);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating back", e, this);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Each tile on the visible page saves its own snapshot. Tiles without a player are
        /// skipped.
        /// </summary>
        protected override void ExecuteTakeSnapshotCommand()
        {
            Application.Current.Trace("Debug", "Take snapshot command executed", $"Request snapshot for {PagedTiles?[_carouselPosition].Count} cameras", this);

            if (PagedTiles != null && PagedTiles[_carouselPosition] != null)
            {
                foreach (var cameraTile in PagedTiles[_carouselPosition])
                {
                    cameraTile?.Player?.SaveSnapshot();
                }
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);

            // Cancels any pending work tied to this token before the tiles are told that
            // navigation is leaving.
            _cancellationToken?.Cancel();

            // Only tiles on the visible page get OnNavigatedFrom. An out-of-range position gives
            // an empty task list.
            var navigateFromTasks = PagedTiles.ElementAtOrDefault(_carouselPosition)?.Select(async cameraTile =>
            {
                await cameraTile.OnNavigatedFrom(parameters);
            })
                                      .ToList() ?? new List<Task>();

            try
            {
                // A failure in any tile is traced as a warning and does not stop navigation.
                await Task.WhenAll(navigateFromTasks);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Error when navgating from multivideo", exc);
            }
        }

        /// <summary>
        /// Releases the token, detaches and disposes the three behaviors, then destroys every tile
        /// on every page.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);

            _cancellationToken?.Cancel();
            _cancellationToken?.Dispose();
            _cancellationToken = null;

            // Event handlers are removed before disposal so the time-control behavior cannot call
            // back into this view model afterwards.
            if (_multiVideoFeedTimeControlBehavior != null)
            {
                _multiVideoFeedTimeControlBehavior.IsLiveChanged -= OnIsLiveChanged;
                _multiVideoFeedTimeControlBehavior.IsPlayingChanged -= OnIsPlayingChanged;
                _multiVideoFeedTimeControlBehavior.Dispose();
                _multiVideoFeedTimeControlBehavior = null;
            }

            _multiVideoFeedTimelineEventsSourceBehavior?.Dispose();
            _multiVideoFeedTimelineEventsSourceBehavior = null;
            _multiVideoFeedRecordingBehavior?.Dispose();
            _multiVideoFeedRecordingBehavior = null;

            PagedTiles.ForEach(page => page.ForEach(cameraTile =>
            {
                cameraTile?.Destroy();
            }));
        }

        /// <summary>
        /// Brings PagedTiles in line with the given entities: it builds tiles for new cameras,
        /// removes tiles no longer listed, reuses freed slots, then rearranges. A null or empty
        /// list leaves everything unchanged.
        /// </summary>
        private async Task UpdatePagedTiles(List<Entity> entities, bool isInitialTiles = false)
        {
            if (entities == null || entities.Count == 0) return;

            try
            {
                // The current cameras are read lazily from the tiles, but both lists below are
                // materialized before any page is changed.
                var currentCameras = PagedTiles
                    .SelectMany(list => list.OfType<CameraTileViewModel>(),
                    (list, element) => element.Entity.Entity)
                    .Cast<CameraEntity>();

                var camerasToRemove = currentCameras.Where(e => entities.All(x => e.Id != x.Id)).ToList();
                // Cameras are compared by Id, so an entity already shown under a different
                // instance is not added again.
                var camerasToAdd = entities.Except(currentCameras, (e1, e2) =>
                {
                    return e1.Id == e2.Id;
                }).ToList();

                var camerasToAddTiles = await _tilesService.BuildTiles(
                    camerasToAdd,
                    new CameraTileBuildOptions() { ShowCameraName = _showEntityName, VideoMonitoringContext = VideoMonitoringContext.MultiVideo }
                );

                // New tiles are queued so that the removal step can put them into freed slots
                // first.
                var camerasToAddTilesQ = new Queue<CameraTileViewModel>(camerasToAddTiles.OfType<CameraTileViewModel>());

                // Guarantees a page exists at index zero for the placement loop below.
                if (PagedTiles.Count == 0)
                {
                    PagedTiles.Add(new ObservableCollection<CameraTileViewModel>());
                }

                // One privilege query covers all new cameras. Each tile then picks the entry whose
                // entity it displays.
                var privileges = await GetEntitiesPrivilegesAsync(camerasToAdd);

                // add new Cameras

                foreach (var cameraTile in camerasToAddTiles.OfType<CameraTileViewModel>())
                {
                    SubscribeCameraTile(cameraTile);
                    cameraTile.Privileges = privileges?.PrivilegeData?.FirstOrDefault(entityPrivilegeData => cameraTile.IsDisplaying((Entity)entityPrivilegeData.Entity));
                    // Time display is turned on for each new tile.
                    cameraTile.CanShowTime(true);
                }

                // remove not needed

                if (camerasToRemove.Count > 0)
                {
                    // Iterates over a copy of the pages because pages may be removed from
                    // PagedTiles inside the loop.
                    foreach (var page in PagedTiles.ToList())
                    {
                        var camerasToRemoveList = camerasToRemove.ToList();
                        foreach (var camera in camerasToRemoveList)
                        {
                            // Each removed tile is replaced in place by the next queued new tile,
                            // so additions stay near where cameras left.
                            var cameraTile = page.FirstOrDefault(x => x.IsDisplaying(camera));
                            if (cameraTile != null)
                            {
                                camerasToRemove.Remove(camera);
                                page.Remove(cameraTile);
                                UnSubscribeCameraTile(cameraTile);
                                cameraTile.Destroy();

                                if (camerasToAddTilesQ.Count > 0)
                                {
                                    page.Add(camerasToAddTilesQ.Dequeue());
                                }

                                else if (page.Count == 0)
                                {
                                    // Only a page left empty with no replacement is removed.
                                    PagedTiles.Remove(page);
                                }
                            }
                        }

                        // Stops scanning pages once every camera to remove has been found.
                        if (camerasToRemove.Count == 0)
                        {
                            break;
                        }
                    }
                }

                // Add the rest in the current collection

                while (camerasToAddTilesQ.Count > 0)
                {
                    // Remaining tiles go to the visible page first, then to the first other page
                    // with room, else to a new page. Example with a maximum of 4 and pages [4,4]
                    // at position 0: three new tiles give [4,4,3].
                    var cameraToAdd = camerasToAddTilesQ.Dequeue();
                    if (PagedTiles[_carouselPosition].Count < _persistentSettingsService.MaxCamerasPerPage)
                    {
                        PagedTiles[_carouselPosition].Add(cameraToAdd);
                    }
                    else
                    {
                        for (int page = 0; page < PagedTiles.Count; page++)
                        {
                            if (page != _carouselPosition && PagedTiles[page].Count < _persistentSettingsService.MaxCamerasPerPage)
                            {
                                PagedTiles[page].Add(cameraToAdd);
                                break;
                            }
                            // Reached at the last page when no page had room, so a new page is
                            // appended holding this tile.
                            if (page == PagedTiles.Count - 1)
                            {
                                PagedTiles.Add(new ObservableCollection<CameraTileViewModel> { cameraToAdd });
                                break;
                            }
                        }
                    }
                }

                // Passes isInitialTiles through so the first layout applies the initial playback
                // state.
                UpdateTitleAndTiles(isInitialTiles);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while updating the camera tiles", e, this);
            }
        }

        protected override void ExecuteDebugInfoCommand()
        {
            // The toggled flag is applied to the tiles on every page, not only the visible one.
            _areDebugInfoShown = !_areDebugInfoShown;

            foreach (var page in PagedTiles)
            {
                foreach (var cameraTile in page)
                {
                    if (cameraTile is CameraTileViewModel tile)
                    {
                        tile.SetDebugVisibility(_areDebugInfoShown);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the navigation's entity list, when given as a List&lt;Entity&gt;, as the current
        /// entities and builds the first layout from it.
        /// </summary>
        protected override async Task RequestCamerasFromNavigation(NavigationParameters navParameters)
        {
            if (navParameters is Pages.MultiVideoPlayer.Parameters pageParameters && pageParameters.Entities is List<Entity> entities)
            {
                _entities = entities;
                await UpdatePagedTiles(entities, true);
            }
        }
    }
}
