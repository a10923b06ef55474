/*
 * Drives the camera pages and video behaviors against an in-process server built by
 * Server.Program, with a WorkspaceSecurityCenterClient signed on as admin and registered in the
 * CoreTestApp container in place of any earlier one, so view models resolving the client reach
 * this server. Bookmark, report, thumbnail and capability tests go through the server; player and
 * widget tests replace feeds, players and tiles with Moq mocks and raise their events to drive the
 * page view models. SaveBookmarkAsync drives the add bookmark page until it navigates back, and
 * OpenReportAsync opens the camera events report and waits for rows, so bookmark tests call them
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video;
using Lantedor.Mobile.Video.Components.Widgets.ViewModels;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Lantedor.Mobile.Video.Pages;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Video.VideoFeedBehaviors;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.Components.Tiles;
using Lantedor.Workspace.SecurityCenterClient;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Caching.Memory;
using Moq;
using Prism.DryIoc;
using Xunit;
using VideoPages = Lantedor.Mobile.Video.Pages.Pages;
using MultiVideoPlayer = Lantedor.Mobile.Video.Pages.Pages.MultiVideoPlayer;

namespace Lantedor.Tests.Video
{
    /// <summary>
    /// The camera pages against the server stand-in, started in-process, with the administrator
    /// signed on: a bookmark added and listed, and the widget's cameras opened all together.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class CamerasOnTheServerTests : IAsyncLifetime
    {
        /// <summary>
        /// Two cameras the server holds, named Lobby camera and Parking camera in the results
        /// checked below.
        /// </summary>
        private static readonly Guid LobbyCameraId = new Guid("c0000000-0000-4000-8000-000000000001");
        private static readonly Guid ParkingCameraId = new Guid("c0000000-0000-4000-8000-000000000002");
        /// <summary>
        /// Started when the instance is built, before InitializeAsync registers the client in its
        /// container.
        /// </summary>
        private readonly CoreTestApp _app = CoreTestApp.Start();
        private WebApplication _server;
        private WorkspaceSecurityCenterClient _client;

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system choose the port; the bound address is read from
            // Urls after StartAsync.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            // The client is built with a registration record for the phone.
            _client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            // Replace overrides any client already registered, so view models resolved from the
            // container use this one.
            _app.Services.GetContainer().RegisterInstance<IWorkspaceSecurityCenterClient>(_client, IfAlreadyRegistered.Replace);
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        [Fact]
        public async Task ABookmarkSavedWithNoTextIsListedByTheCameraEventsReport()
        {
            // A bookmark with no message.
            await SaveBookmarkAsync(null);

            // Only bookmarks of the lobby camera.
            var report = await OpenReportAsync(new CameraEventsFilter { SelectedCameras = new List<Guid> { LobbyCameraId }, CameraEventTypeFilters = new List<CameraEventTypeFilter> { CameraEventTypeFilter.Bookmarks } });

            // Results are groups of rows; flattening them must leave exactly one.
            var item = Assert.Single(report.Results.Cast<CameraEventResultItemGroup>().SelectMany(group => group));
            Assert.Equal("CameraLiveBookmarkAdded", item.EventType);
            Assert.Equal("Lobby camera", item.CameraName);
            // A null or empty message both pass.
            Assert.Equal(string.Empty, item.Message ?? string.Empty);
        }

        [Fact]
        public async Task TheCameraEventsReportWithAMessageListsOnlyTheBookmarksHoldingIt()
        {
            // Two bookmarks; only the first holds the searched text.
            await SaveBookmarkAsync("Reception desk check");
            await SaveBookmarkAsync(null);

            // The message filter leaves out the bookmark without text, and no motion event holds
            // the text either.
            var report = await OpenReportAsync(new CameraEventsFilter { SelectedCameras = new List<Guid> { LobbyCameraId }, CameraEventTypeFilters = new List<CameraEventTypeFilter> { CameraEventTypeFilter.Bookmarks, CameraEventTypeFilter.Motion }, Message = "Reception" });

            // Single checks that only the bookmark holding the text remains.
            var item = Assert.Single(report.Results.Cast<CameraEventResultItemGroup>().SelectMany(group => group));
            Assert.Equal("Reception desk check", item.Message);
        }

        [Fact]
        public async Task AnEventsThumbnailIsTheCamerasFrameDrawnAtTheThumbnailsWidth()
        {
            // Nothing cached yet on the phone.
            var cache = new Mock<IThumbnailService>();
            // Returning null means no cached thumbnail, so the manager must fetch one from the
            // server.
            cache.Setup(c => c.RetrieveAsync(It.IsAny<Guid>(), It.IsAny<Guid?>(), It.IsAny<DateTime?>())).ReturnsAsync((byte[])null);
            var thumbnails = new ThumbnailManager(cache.Object, _client);

            // Asks for the frame from 12 minutes ago.
            var thumbnail = await thumbnails.FetchThumbnailAsync(new ThumbnailRequest(LobbyCameraId, DateTime.UtcNow.AddMinutes(-12)));

            // The bytes decode as an image whose width equals the manager's thumbnail width.
            using var frame = SkiaSharp.SKBitmap.Decode(thumbnail);
            Assert.Equal(ThumbnailManager.ThumbnailWidth, frame.Width);
        }

        /// <summary>
        /// A bookmark of the lobby camera, saved as the video player's add bookmark page saves it.
        /// </summary>
        private async Task SaveBookmarkAsync(string message)
        {
            // The camera entity as the server returns it, which the page receives as it would from
            // the player.
            var camera = await _client.GetEntityAsync<CameraEntity>(LobbyCameraId);
            var closed = new TaskCompletionSource<bool>();
            var navigation = new Mock<INavigationService>();
            // The page goes back once the bookmark is sent; that call completes the wait below.
            navigation.Setup(n => n.GoBackAsync(It.IsAny<NavigationParameters>(), It.IsAny<bool?>(), It.IsAny<bool>()))
                .Callback(() => closed.TrySetResult(true))
                .ReturnsAsync(Mock.Of<INavigationResult>());
            var page = new AddBookmarkPageViewModel(navigation.Object, Mock.Of<IToastMessageService>(), _client);
            await page.OnNavigatedTo(new VideoPages.AddBookmark.Parameters { Cameras = new List<CameraEntity> { camera }, CurrentTime = DateTime.UtcNow });
            // Set before Send, so the bookmark carries it, or no text when null.
            page.Message = message;
            page.SendCommand.Execute();
            // Fails with a timeout after 10 seconds if the page never goes back.
            await closed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// The camera events report opened on the filter last used, once its rows are in.
        /// </summary>
        private async Task<CameraEventsReportPageViewModel> OpenReportAsync(CameraEventsFilter filter)
        {
            // The report reads its filter from the session passed in, so the filter acts as the
            // one last used.
            var report = new CameraEventsReportPageViewModel(Mock.Of<INavigationService>(), _client, Mock.Of<IThumbnailManager>(),
                Mock.Of<IToastMessageService>(), Mock.Of<ITimeFormatService>(), new CameraEventsReportTests.Session { Filter = filter });
            await report.OnNavigatedTo(new CameraEventsReportTests.Arrival());
            // Polls up to 200 times, 50 ms apart, so about 10 seconds, and returns even with no
            // rows, leaving the caller's assertions to fail.
            for (int i = 0; i < 200 && report.ResultsCount == 0; i++)
            {
                await Task.Delay(50);
            }
            return report;
        }

        [Fact]
        public async Task ViewAllOpensTheSeveralCamerasPageOnEveryCameraOfTheWidget()
        {
            // The widget filled as a drawer fills it with a tile layout's cameras: the first set,
            // the next added.
            var feeds = new Mock<IVideoFeedFactory>();
            // Each camera gets a new feed mock; DefaultValue.Mock makes unset members return mocks
            // instead of null.
            feeds.Setup(f => f.Create(It.IsAny<Guid>(), It.IsAny<VideoMonitoringContext>())).Returns(() => new Mock<IVideoFeed> { DefaultValue = DefaultValue.Mock }.Object);
            var tiles = new Mock<ITilesService>();
            // Tiles are real camera tile view models over the mocked feed factory.
            tiles.Setup(t => t.BuildTile(It.IsAny<Entity>(), It.IsAny<ITileBuildOptions>()))
                .ReturnsAsync((Entity camera, ITileBuildOptions options) => new CameraTileViewModel(camera, options, Mock.Of<INavigationService>(), feeds.Object, Mock.Of<ICameraTileModel>()));
            MultiVideoPlayer.Parameters opened = null;
            bool? openedModal = null;
            var navigation = new Mock<INavigationService>();
            // Records the parameters and the modal flag of the page opened.
            navigation.Setup(n => n.NavigateAsync(MultiVideoPlayer.Id, It.IsAny<NavigationParameters>(), It.IsAny<bool?>(), It.IsAny<bool>()))
                .Callback((string id, NavigationParameters parameters, bool? modal, bool animated) => (opened, openedModal) = (parameters as MultiVideoPlayer.Parameters, modal))
                .ReturnsAsync(Mock.Of<INavigationResult>());
            var widget = new VideoWidgetViewModel(_client, navigation.Object, tiles.Object, Mock.Of<IPageDialogService>(), null);
            var privileges = new EntitiesPrivileges();
            // The first camera is set, then the second appended, as a drawer fills the widget.
            await widget.SetManagedItem(await _client.GetEntityAsync<CameraEntity>(LobbyCameraId), privileges);
            await widget.AddManagedItem(await _client.GetEntityAsync<CameraEntity>(ParkingCameraId), privileges, WidgetInsertMode.Append);

            // Two cameras make the widget offer View all.
            Assert.True(widget.HasMultipleCameras);
            widget.ViewAllCommand.Execute();

            Assert.NotNull(opened);
            // The page gets both cameras, in the order they were added.
            Assert.Equal(new[] { LobbyCameraId, ParkingCameraId }, opened.Entities.Select(camera => camera.Id));
            // Modal, as its back arrow closes it.
            Assert.True(openedModal);
        }

        [Fact]
        public async Task PictureInPicturePlaysTheCameraLiveOverTheRecordingUntilThatFeedLeavesLive()
        {
            // The main feed can play back and play live.
            var recording = new Mock<IVideoFeed>();
            recording.Setup(f => f.CanPlayback).Returns(true);
            recording.Setup(f => f.CanPlayLive).Returns(true);
            var live = new Mock<IVideoFeed>();
            var feeds = new Mock<IVideoFeedFactory>();
            // The factory returns a different feed for each monitoring context, so the
            // picture-in-picture feed can be told apart.
            feeds.Setup(f => f.Create(LobbyCameraId, VideoMonitoringContext.Single)).Returns(recording.Object);
            feeds.Setup(f => f.Create(LobbyCameraId, VideoMonitoringContext.PictureInPicture)).Returns(live.Object);
            var smallPlayer = new Mock<IVideoPlayerViewModel>();
            var page = new VideoPlayerPageViewModel(Mock.Of<INavigationService>(), _client, Mock.Of<IToastMessageService>(), feeds.Object,
                Mock.Of<ITimeFormatService>(), new Lantedor.Mobile.Core.Events.EventAggregator())
            {
                Player = Mock.Of<IVideoPlayerViewModel>(),
                PictureInPicturePlayer = smallPlayer.Object,
            };
            // The page creates the camera's main feed through the factory.
            await page.InitializeAsync(new VideoPages.VideoPlayer.Parameters { CameraId = LobbyCameraId });

            // Turning picture-in-picture on creates the live feed through the factory.
            page.IsPictureInPicture = true;
            // The new feed tells it is not live before it first goes live.
            live.Raise(f => f.IsLiveChanged += null, live.Object, false);
            // Only once the feed goes live is it shown in the small player.
            live.Raise(f => f.IsLiveChanged += null, live.Object, true);
            smallPlayer.Verify(p => p.RenderVideoFeed(live.Object));
            Assert.True(page.IsPictureInPicture);

            // The feed leaving live after that turns picture-in-picture off.
            live.Raise(f => f.IsLiveChanged += null, live.Object, false);
            Assert.False(page.IsPictureInPicture);
        }

        [Fact]
        public async Task EachCameraShownThroughFeedsSharingACacheGetsItsOwnPlaybackCapability()
        {
            // One cache shared by both cameras' feeds, so a value cached for one must not serve
            // the other.
            var cache = new InMemoryCache(new MemoryCache(new MemoryCacheOptions()));
            async Task<bool> CanPlaybackFromCapabilitiesAsync(Guid cameraId)
            {
                var pushed = new TaskCompletionSource<bool>();
                var feed = new Mock<IVideoFeed>();
                feed.Setup(f => f.Cache).Returns(cache);
                feed.Setup(f => f.VideoSourceId).Returns(cameraId);
                feed.Setup(f => f.HasValidStreamFormat).Returns(true);
                // Catches the playback flag pushed with live set to true.
                feed.Setup(f => f.SetPlayingCapabilities(true, It.IsAny<bool>())).Callback((bool live, bool playback) => pushed.TrySetResult(playback));
                var streaming = Mock.Of<IVideoStreamAvailabilityService>(s => s.CanStream);
                // The behavior reads the camera's capabilities through the real client and pushes
                // them to the feed.
                new VideoFeedPlaybackControllerBehavior(_client, streaming, new Lantedor.Mobile.Core.Events.EventAggregator()).AttachTo(feed.Object);
                return await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            }

            // Only the lobby camera reports the Playback feature.
            Assert.False(await CanPlaybackFromCapabilitiesAsync(ParkingCameraId));
            // The parking camera goes first, so a false cached for it must not carry over to the
            // lobby camera.
            Assert.True(await CanPlaybackFromCapabilitiesAsync(LobbyCameraId));
        }

        [Fact]
        public async Task TheLobbyCamerasPrivilegesLoadedAfterTheFeedTurnedToTheParkingCameraAreNotItsOwn()
        {
            // The lobby camera's lookup ends only once the feed shows the parking camera.
            var lobbyLookedUp = new TaskCompletionSource<bool>();
            // A client mock that holds the lobby camera's lookup until the test releases it and
            // passes every other lookup to the real client.
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.GetEntityAsync<CameraEntity>(It.IsAny<Guid>(), It.IsAny<string[]>()))
                .Returns(async (Guid id, string[] fields) =>
                {
                    if (id == LobbyCameraId)
                        await lobbyLookedUp.Task;
                    return await _client.GetEntityAsync<CameraEntity>(id, fields);
                });
            // Transactions go to the real client.
            client.Setup(c => c.CreateTransaction()).Returns(() => _client.CreateTransaction());
            var pushed = new TaskCompletionSource<bool>();
            var feed = new Mock<IVideoFeed>();
            feed.Setup(f => f.Cache).Returns(new InMemoryCache(new MemoryCache(new MemoryCacheOptions())));
            feed.Setup(f => f.VideoSourceId).Returns(LobbyCameraId);
            feed.Setup(f => f.HasValidStreamFormat).Returns(true);
            feed.Setup(f => f.SetPlayingCapabilities(true, It.IsAny<bool>())).Callback((bool live, bool playback) => pushed.TrySetResult(playback));
            var streaming = Mock.Of<IVideoStreamAvailabilityService>(s => s.CanStream);
            // Attaching starts the lobby camera's lookup, which now waits.
            new VideoFeedPlaybackControllerBehavior(client.Object, streaming, new Lantedor.Mobile.Core.Events.EventAggregator()).AttachTo(feed.Object);

            // The feed turns to the parking camera while the lobby lookup is still pending.
            feed.Raise(f => f.VideoSourceLoaded += null, feed.Object, ParkingCameraId);
            // The parking camera's capability arrives first: no playback.
            Assert.False(await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            // A fresh source catches the next push, if any.
            pushed = new TaskCompletionSource<bool>();
            // Releases the lobby lookup, which ends after the feed has changed camera.
            lobbyLookedUp.SetResult(true);

            // The parking camera reports no Playback feature.
            Assert.False(await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public async Task APlayerSetAfterTheCamerasPrivilegesLoadedIsZoomable()
        {
            // A feed mock with no setups: every property reads as its default.
            var feeds = new Mock<IVideoFeedFactory>();
            feeds.Setup(f => f.Create(LobbyCameraId, VideoMonitoringContext.Single)).Returns(Mock.Of<IVideoFeed>());
            var page = new VideoPlayerPageViewModel(Mock.Of<INavigationService>(), _client, Mock.Of<IToastMessageService>(), feeds.Object,
                Mock.Of<ITimeFormatService>(), new Lantedor.Mobile.Core.Events.EventAggregator());
            // The camera's privileges load during InitializeAsync, before any player is set.
            await page.InitializeAsync(new VideoPages.VideoPlayer.Parameters { CameraId = LobbyCameraId });

            var player = new Mock<IVideoPlayerViewModel>();
            // SetupProperty makes the mock store what the page writes to IsZoomable.
            player.SetupProperty(p => p.IsZoomable);
            // Setting the player after loading must still pass the zoom setting on.
            page.Player = player.Object;

            Assert.True(player.Object.IsZoomable);
        }

        [Fact]
        public async Task ClosingPictureInPictureAfterASwapGivesTheMainPlayerTheRecordingBack()
        {
            // Both feeds report playing, and the main one can play back and play live.
            var recording = new Mock<IVideoFeed>();
            recording.Setup(f => f.CanPlayback).Returns(true);
            recording.Setup(f => f.CanPlayLive).Returns(true);
            recording.Setup(f => f.IsPlaying).Returns(true);
            var live = new Mock<IVideoFeed>();
            live.Setup(f => f.IsPlaying).Returns(true);
            var feeds = new Mock<IVideoFeedFactory>();
            feeds.Setup(f => f.Create(LobbyCameraId, VideoMonitoringContext.Single)).Returns(recording.Object);
            feeds.Setup(f => f.Create(LobbyCameraId, VideoMonitoringContext.PictureInPicture)).Returns(live.Object);
            IVideoFeed shown = null;
            var mainPlayer = new Mock<IVideoPlayerViewModel>();
            // Records the last feed the main player was asked to render.
            mainPlayer.Setup(p => p.RenderVideoFeed(It.IsAny<IVideoFeed>())).Callback((IVideoFeed feed) => shown = feed);
            var page = new VideoPlayerPageViewModel(Mock.Of<INavigationService>(), _client, Mock.Of<IToastMessageService>(), feeds.Object,
                Mock.Of<ITimeFormatService>(), new Lantedor.Mobile.Core.Events.EventAggregator())
            {
                Player = mainPlayer.Object,
                PictureInPicturePlayer = Mock.Of<IVideoPlayerViewModel>(),
            };
            await page.InitializeAsync(new VideoPages.VideoPlayer.Parameters { CameraId = LobbyCameraId });

            // Picture-in-picture on, with the live feed in the small player.
            page.IsPictureInPicture = true;
            // Tapping the small player swaps the feeds, putting the live feed in the main player.
            page.PictureInPicturePlayerTappedCommand.Execute(null);
            Assert.Same(live.Object, shown);
            // Closing picture-in-picture must give the recording back to the main player and keep
            // the live flag.
            page.IsPictureInPicture = false;

            Assert.Same(recording.Object, shown);
            Assert.True(page.IsPictureInPictureLiveFeed);
        }
    }
}
