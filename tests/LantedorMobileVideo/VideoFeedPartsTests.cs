/*
 * Tests the parts of a video feed: stream, PTZ control, time control, timeline and stream
 * selector. Each part is given the test's context id on the shared event aggregator and receives
 * its video client when Hand publishes a built response carrying that id. Some tests drive real
 * clients over a websocket to a GatewayPeer, or against a locally started server; others use
 * mocked clients. Further tests cover the player controls built the way XAML builds them, stream
 * availability across network and logon changes, the time selector's back button, and paging in
 * the several-cameras player. WaitForAsync polls and fails the test after 5 s.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Media.Gateway.Client.Transport;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Client.Video;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video;
using Lantedor.Mobile.Video.BroadcastEvents;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Controls.Views;
using Lantedor.Mobile.Video.Data.TimelineEvents;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Models;
using Lantedor.Mobile.Video.MultiVideoFeedBehaviors;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Video.Services;
using Lantedor.Mobile.Video.VideoClientImplementations;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Tests.MediaGateway;
using Lantedor.Tests.MobileCore;
using Moq;
using Newtonsoft.Json.Linq;
using Prism.DryIoc;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.Video
{
    /// <summary>
    /// The parts of a video feed, each given its video client the way the video client service
    /// hands it over: by the build response of the feed's context.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class VideoFeedPartsTests
    {
        /// <summary>
        /// Every feed part under test gets this id, and Hand publishes with it, so the built
        /// response reaches them.
        /// </summary>
        private readonly Guid _context = Guid.NewGuid();
        private readonly CoreTestApp _app = CoreTestApp.Start();
        private readonly IEventAggregator _events;
        private readonly Mock<IWorkspaceSecurityCenterClient> _scClient = new Mock<IWorkspaceSecurityCenterClient>();

        public VideoFeedPartsTests()
        {
            // Taken from the test app's DryIoc container, so parts built with it and anything
            // resolved from the container share one aggregator.
            _events = _app.Services.GetContainer().Resolve<IEventAggregator>();
        }

        private void Hand(IVideoClient client)
        {
            _events.GetEvent<VideoClientBuiltResponseEvent>().Publish(new VideoClientBuiltResponsePayload { ContextId = _context, VideoClient = client });
        }

        [Fact]
        public async Task TheFramesOfACamerasLiveStreamReachThePlayerViewModel()
        {
            var rendered = new TaskCompletionSource<IVideoData>();
            var renderer = new Mock<IVideoRenderer>();
            // Completes on the first rendered frame; TrySetResult ignores any later frames instead
            // of throwing.
            renderer.Setup(r => r.Render(It.IsAny<IVideoData>())).Callback<IVideoData>(data => rendered.TrySetResult(data));
            var model = new VideoPlayerModel(Mock.Of<IThumbnailManager>(), Mock.Of<IVideoWatermarkService>(), Mock.Of<IVideoSnapshotService>());
            // Replaces any registered player model with this instance before the player view model
            // is created.
            _app.Services.GetContainer().RegisterInstance<IVideoPlayerModel>(model, IfAlreadyRegistered.Replace);
            var player = new VideoPlayerViewModel { VideoRenderer = renderer.Object };
            var stream = new VideoClientStreamImp(_events) { VideoFeedContextId = _context };
            player.SetStreamingSource(stream);

            using (var peer = new GatewayPeer())
            using (var client = new VideoStreamer(new WebSocketTransportClient(peer.Address, null), null, StreamUsage.Live, VideoQuality.High))
            {
                // The client is set up before Hand, so the parts receive a client that is already
                // connected to the peer.
                await client.SetupAsync(Guid.NewGuid());
                Hand(client);
                // 1200 bytes counting 0 to 255 and wrapping: (byte)256 is 0, so the frame's
                // content can be checked byte for byte.
                byte[] jpeg = Enumerable.Range(0, 1200).Select(i => (byte)i).ToArray();
                await peer.SendJpegAsync(peer.StreamId, DateTime.UtcNow, jpeg);

                // WaitAsync throws a TimeoutException if no frame is rendered within 5 s; the
                // rendered data must be MJPEG data carrying the sent bytes unchanged.
                var frame = Assert.IsType<Lantedor.Mobile.UI.Core.Video.MJPEG.MJPEGVideoData>(await rendered.Task.WaitAsync(TimeSpan.FromSeconds(5)));
                Assert.Equal(jpeg, frame.RawData);
            }
        }

        /// <summary>
        /// The player's controls as the player page builds them, their timeline and PTZ control
        /// handing their view models on.
        /// </summary>
        private VideoPlayerControls ShowPlayerControls()
        {
            var container = _app.Services.GetContainer();
            // Each registration replaces an earlier one, so repeated calls in one test app do not
            // fail.
            container.Register<IVideoPlayerControlsModel, VideoPlayerControlsModel>(ifAlreadyRegistered: IfAlreadyRegistered.Replace);
            container.Register<ITimelineModel, TimelineModel>(ifAlreadyRegistered: IfAlreadyRegistered.Replace);
            container.Register<IPtzControlModel, PtzControlModel>(ifAlreadyRegistered: IfAlreadyRegistered.Replace);
            container.RegisterInstance(Mock.Of<ITimeFormatService>(), IfAlreadyRegistered.Replace);
            // Built as the several-cameras page's XAML builds them: the controls wire their own
            // view model.
            return new VideoPlayerControls();
        }

        /// <summary>
        /// Depth-first search of the logical tree that returns the first button with exactly this
        /// text, or null if there is none.
        /// </summary>
        private static Button FindButton(Element element, string text)
        {
            return element is Button button && button.Text == text ? button
                : ((IElementController)element).LogicalChildren.Select(child => FindButton(child, text)).FirstOrDefault(found => found != null);
        }

        [Fact]
        public async Task ThePlayersPtzButtonMovesAPtzCameraThroughTheGatewayWhilePressed()
        {
            var controls = ShowPlayerControls();
            var viewModel = (VideoPlayerControlsViewModel)controls.BindingContext;
            var ptz = new VideoClientPTZControlImp(_events) { VideoFeedContextId = _context, VideoClientTaskSynchronizer = new VideoClientTaskSynchronizer() };
            // PTZ support that reports pan and tilt as usable, which lets CanUsePtzControls become
            // true once the client is handed over.
            viewModel.SetPtzSupport(Mock.Of<IPTZSupport>(support => support.CanUsePanTilt));
            viewModel.SetPtzControllable(ptz);

            using (var peer = new GatewayPeer())
            using (var client = new VideoStreamer(new WebSocketTransportClient(peer.Address, null), null, StreamUsage.Live, VideoQuality.High))
            {
                await client.SetupAsync(Guid.NewGuid());
                Hand(client);
                Assert.True(viewModel.CanUsePtzControls);
                // Clicking "PTZ" enters PTZ mode; the "Left" button lies three parents down inside
                // a PtzControl that must then be visible.
                FindButton(controls, "PTZ").SendClicked();
                Button left = FindButton(controls, "Left");
                Assert.True(viewModel.IsInPtzMode && left.Parent.Parent.Parent is PtzControl { IsVisible: true });

                left.SendPressed();
                // StreamRequest is null until the peer gets a request, hence the null-conditional
                // access; pressing Left sends Pan -50 with Tilt 0, and releasing sends Pan 0.
                await WaitForAsync(() => (int?)peer.StreamRequest?["Pan"] == -50);
                Assert.Equal(0, (int)peer.StreamRequest["Tilt"]);
                left.SendReleased();
                await WaitForAsync(() => (int?)peer.StreamRequest["Pan"] == 0);
            }
        }

        [Fact]
        public void ThePlayersRecordingSwitchShowsTheRecordingStateAndTakesNoTaps()
        {
            var controls = ShowPlayerControls();
            var viewModel = (VideoPlayerControlsViewModel)controls.BindingContext;
            // Local recursive search that returns the first Switch in the logical tree, or null.
            Switch FindSwitch(Element element) => element as Switch
                ?? ((IElementController)element).LogicalChildren.Select(FindSwitch).FirstOrDefault(found => found != null);
            var recording = FindSwitch(controls);

            // The switch follows the view model's state and takes no input; toggling it directly
            // leaves IsRecording true, so the binding runs one way only.
            viewModel.IsRecording = true;
            Assert.True(recording.IsToggled && recording.InputTransparent);
            recording.IsToggled = false;
            Assert.True(viewModel.IsRecording);
        }

        [Fact]
        public async Task ThePlayersTimelineFollowsPlaybackAndPreviousGoesBackOneTimelineSpan()
        {
            var controls = ShowPlayerControls();
            var viewModel = (VideoPlayerControlsViewModel)controls.BindingContext;
            // Playback ten minutes in the past.
            DateTime playing = DateTime.UtcNow.AddMinutes(-10);
            var time = new Mock<IVideoTimeControl>();
            time.Setup(t => t.CanPlayback).Returns(true);
            time.Setup(t => t.Time).Returns(playing);
            viewModel.SetVideoTimeControl(time.Object);

            // Raising TimeChanged moves the timeline to the playing time before the
            // previous-segment command runs.
            time.Raise(t => t.TimeChanged += null, time.Object, playing);
            viewModel.VideoControlCommand.Execute(VideoCommand.PreviousSegment);

            Assert.Equal(playing, viewModel.TimelineCtl.Time);
            // The seek runs asynchronously, so the test waits for a call to Seek before verifying
            // its argument.
            await WaitForAsync(() => time.Invocations.Any(i => i.Method.Name == nameof(IVideoTimeControl.Seek)));
            // Previous goes back one timeline span; here that is 5 minutes, so the seek target is
            // playing minus 5 minutes.
            time.Verify(t => t.Seek(playing.AddMinutes(-5)));
        }

        /// <summary>
        /// Unlike a silent poll, this fails the test with a message once 5 s pass without the
        /// condition becoming true.
        /// </summary>
        private static async Task WaitForAsync(Func<bool> condition)
        {
            for (int waited = 0; !condition(); waited += 20)
            {
                Assert.True(waited < 5000, "not reached in 5 s");
                await Task.Delay(20);
            }
        }

        [Fact]
        public async Task PlaybackSeeksToTheTimeAndTheTimelineListsItsEvents()
        {
            // The time control and the timeline share one synchronizer, so their tasks against the
            // client are coordinated.
            var synchronizer = new VideoClientTaskSynchronizer();
            var time = new VideoClientTimeControlImp(_events) { VideoFeedContextId = _context, VideoClientTaskSynchronizer = synchronizer };
            var timeline = new VideoClientTimelineEventsSourceImp(_events) { VideoFeedContextId = _context, VideoClientTaskSynchronizer = synchronizer };
            DateTime seekTime = DateTime.UtcNow.AddHours(-1);
            var bookmark = new BookmarkEvent(seekTime, "Delivery at the door");
            var client = new Mock<IVideoClient>();
            client.Setup(c => c.CurrentTime).Returns(seekTime);
            client.Setup(c => c.GetTimelineEventsFromCache(It.IsAny<IDateTimeRange>())).Returns(new List<ITimelineEvent> { bookmark });
            Hand(client.Object);
            IList<ITimelineEventModel> listed = null;
            timeline.TimelineEventsReceived += (sender, events) => listed = events;

            // Playing capabilities are set before Seek, with both set to true.
            time.SetPlayingCapabilities(true, true);
            await time.Seek(seekTime);
            // A 10-minute range that starts 5 minutes before the seek time, so it covers the
            // bookmark.
            await timeline.SpecifyTimeRange(seekTime.AddMinutes(-5), TimeSpan.FromMinutes(10));

            // The seek reaches the client with its other two arguments null.
            client.Verify(c => c.SeekAsync(seekTime, null, null));
            Assert.IsType<BookmarkEventModel>(Assert.Single(listed));
            Assert.Equal(new[] { "Delivery at the door" }, timeline.GetEventDetailsNear(seekTime));
        }

        [Fact]
        public async Task AMotionThatEndsInsideASequenceIsCutAtItsOwnEndAndShownByItsLevel()
        {
            var timeline = new VideoClientTimelineEventsSourceImp(_events) { VideoFeedContextId = _context, VideoClientTaskSynchronizer = new VideoClientTaskSynchronizer() };
            DateTime motionStart = DateTime.UtcNow.AddHours(-1);
            var client = new Mock<IVideoClient>();
            client.Setup(c => c.CurrentTime).Returns(motionStart);
            // A sequence from +5 s to +2 min, and two zero-length motions of level 50 at 0 s and
            // at +10 s.
            client.Setup(c => c.GetTimelineEventsFromCache(It.IsAny<IDateTimeRange>())).Returns(new List<ITimelineEvent>
            {
                new SequenceEvent(new DateTimeRange(motionStart.AddSeconds(5), motionStart.AddMinutes(2))),
                new MotionEvent(new DateTimeRange(motionStart, motionStart), 50),
                new MotionEvent(new DateTimeRange(motionStart.AddSeconds(10), motionStart.AddSeconds(10)), 50)
            });
            Hand(client.Object);
            IList<ITimelineEventModel> listed = null;
            timeline.TimelineEventsReceived += (sender, events) => listed = events;

            await timeline.SpecifyTimeRange(motionStart.AddMinutes(-5), TimeSpan.FromMinutes(10));

            // The earliest motion, at 0 s, starts before the sequence: it is cut to start at +5 s
            // and lasts 5 s, up to the next motion at +10 s. Its level 50 gives a colour alpha of
            // 0.5, checked to 3 decimal places.
            var cut = listed.OfType<MotionEventModel>().OrderBy(motion => motion.StartTime).First();
            Assert.Equal((motionStart.AddSeconds(5), TimeSpan.FromSeconds(5)), (cut.StartTime, cut.Duration));
            Assert.Equal(0.5, cut.Color.A, 3);
        }

        [Fact]
        public void StreamingResumesWhenWiFiReturnsAndStaysOffAfterALogoffMeanwhile()
        {
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.CurrentLogonState).Returns(LogonState.LoggedOn);
            var network = new Mock<IConnectivityService>();
            network.Setup(n => n.IsCellular).Returns(true);
            // The service starts on a cellular network, and the persistent settings mock returns
            // false for every setting, so cellular streaming is not allowed.
            var service = new VideoStreamAvailabilityService(client.Object, network.Object, Mock.Of<IPersistentSettingsService>());
            var reported = new List<bool>();
            service.StreamAvailabilityChanged += (sender, e) => reported.Add(e.CanStream);
            // Raises a connectivity change that reports internet access over the given profiles.
            void Connect(params ConnectionProfile[] profiles) => network.Raise(n => n.ConnectivityModified += null, network.Object,
                new ConnectivityModifiedEventArgs(new ConnectivityChangedEventArgs(NetworkAccess.Internet, profiles)));

            // Wi-Fi reports true and cellular reports false; after the logoff, Wi-Fi returning
            // reports nothing and CanStream stays false.
            Connect(ConnectionProfile.WiFi);
            Connect(ConnectionProfile.Cellular);
            client.Raise(c => c.LogonStateChanged += null, client.Object, new LogonStateChangedArgs(LogonState.LoggedOff));
            Connect(ConnectionProfile.WiFi);

            Assert.Equal(new[] { true, false }, reported);
            Assert.False(service.CanStream);
        }

        [Fact]
        public async Task TheBackButtonOnTheTimeSelectorAnswersItsCallerWithNoTime()
        {
            var page = new TimeSelectorPageViewModel(Mock.Of<INavigationService>(), Mock.Of<ITimeFormatService>());
            var parameters = new Lantedor.Mobile.Video.Pages.Pages.TimeSelector.Parameters();
            await page.OnNavigatedTo(parameters);

            // The back button is reported as handled, and the caller's task completes with null,
            // meaning no time was chosen.
            Assert.True(page.OnAndroidBackButtonPressed());
            Assert.Null(await parameters.TaskCompletion.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void TheSeveralCamerasPlayerMovesToItsLastPageWhenItsPagesShrinkBelowTheOneShown()
        {
            // Three feeds that all report loading, put one per page below, so the last page has
            // index 2.
            var feeds = Enumerable.Range(0, 3).Select(i => Mock.Of<IVideoFeed>(feed => feed.IsLoading)).ToList();
            var player = new MultiVideoFeedTimeControlBehavior();
            player.SetVideoFeedPages(feeds.Select(feed => (IList<IVideoFeed>)new List<IVideoFeed> { feed }).ToList());
            player.CurrentPage = 2;

            // Shrinking to one page moves CurrentPage to 0, and the player reports loading because
            // that page's feed is loading.
            player.SetVideoFeedPages(new List<IList<IVideoFeed>> { new List<IVideoFeed> { feeds[0] } });

            Assert.Equal(0, player.CurrentPage);
            Assert.True(player.IsLoading);
        }

        /// <summary>
        /// A stream selector on a phone that plays the formats given, over cameras that each send
        /// one H264 stream of the usage and width given.
        /// </summary>
        private VideoClientStreamSelectorImp NewStreamSelector(VideoCompression[] formats, params (Guid Id, string Usage, int Width)[] cameras)
        {
            // Uses the shared client mock, so setups a test adds to _scClient afterwards replace
            // these for that test.
            var client = _scClient;
            var rest = new Mock<IRestConnection>();
            client.Setup(c => c.Rest).Returns(rest.Object);
            foreach (var (id, usage, width) in cameras)
            {
                var camera = new CameraEntity();
                // A camera entity loaded with nothing but its Id.
                camera.Load(client.Object, new JObject { ["Id"] = id });
                client.Setup(c => c.GetEntityAsync<CameraEntity>(id, It.IsAny<string[]>())).ReturnsAsync(camera);
                var stream = Mock.Of<IStreamEntity>(s => s.Id == Guid.NewGuid());
                // The REST GET for the camera's streams returns one stream with the given usage.
                rest.Setup(r => r.ExecuteRequestAsync($"v2/Entities/{id}/Streams", "GET", null, It.IsAny<CancellationToken?>()))
                    .ReturnsAsync(new RestResponse(HttpStatusCode.OK, false, new JArray(new JObject { ["Id"] = stream.Id, ["StreamUsage"] = usage }).ToString()));
                // That stream offers a single H264 compression at the given width.
                Mock.Get(stream).Setup(s => s.GetCompressionsAsync()).ReturnsAsync(new ObservableCollection<ICompression> { Mock.Of<ICompression>(c => c.VideoCompressionAlgorithm == "H264" && c.ResolutionX == width) });
                // Matches any id list that contains this stream's id, so a fetch of several
                // streams at once still finds it.
                client.Setup(c => c.GetEntitiesAsync<IStreamEntity>(It.Is<IEnumerable<Guid>>(ids => ids.Contains(stream.Id)), It.IsAny<FieldList>(), It.IsAny<CancellationToken?>()))
                    .ReturnsAsync(new List<IStreamEntity> { stream });
            }
            var phone = new Mock<ISupportedVideoStreamService>();
            phone.Setup(p => p.SupportedVideoFormats).Returns(formats);
            // Format support is answered from the given formats, so a phone without MJPEG rejects
            // it.
            phone.Setup(p => p.IsFormatSupported(It.IsAny<VideoCompression>())).Returns((VideoCompression format) => formats.Contains(format));
            // The connectivity mock reports Wi-Fi.
            return new VideoClientStreamSelectorImp(client.Object, Mock.Of<IConnectivityService>(n => n.IsWifi), _events, phone.Object) { VideoFeedContextId = _context };
        }

        [Fact]
        public async Task AStreamSelectorSetOnAnotherCameraChoosesAmongThatCamerasStreams()
        {
            Guid lobby = Guid.NewGuid(), parking = Guid.NewGuid();
            // Lobby has a 1280-wide Live stream and parking a 640-wide Remote stream; after the
            // source switches, the metadata must be parking's 640.
            var selector = NewStreamSelector(new[] { VideoCompression.H264, VideoCompression.MJPEG }, (lobby, "Live", 1280), (parking, "Remote", 640));

            selector.SetVideoSource(lobby);
            await selector.LoadVideoSourceAsync();
            selector.SetVideoSource(parking);
            await selector.LoadVideoSourceAsync();

            Assert.Equal(640, selector.CurrentStreamMetadata?.ResolutionWidth);
        }

        [Fact]
        public async Task APhoneWithoutMjpegKeepsAValidFormatOnACameraWhoseUsageIsTheSameAsThePreviousOnes()
        {
            Guid lobby = Guid.NewGuid(), parking = Guid.NewGuid();
            // Only H264 is playable, and both cameras use the same Live usage.
            var selector = NewStreamSelector(new[] { VideoCompression.H264 }, (lobby, "Live", 1280), (parking, "Live", 640));

            selector.SetVideoSource(lobby);
            await selector.LoadVideoSourceAsync();
            selector.SetVideoSource(parking);
            await selector.LoadVideoSourceAsync();

            Assert.True(selector.HasValidStreamFormat);
        }

        /// <summary>
        /// A phone's pull of a stream's frames, handed raw H264 frames produced at the times given.
        /// </summary>
        private sealed class PulledStream : MobileTransportClient
        {
            public PulledStream(MobileClient client) : base(client)
            {
            }

            public Task ReceiveRawH264FrameAsync(DateTime produced)
            {
                // Concatenates, in BitConverter's machine byte order: the int 1, the produced
                // time's ticks as a long, the raw H264 generation value, the int 1, one zero byte,
                // the int 2 and the UTF-8 bytes of "{}".
                var frame = new[] { BitConverter.GetBytes(1), BitConverter.GetBytes(produced.Ticks), BitConverter.GetBytes(Generation.GenerationH264RawFrame),
                    BitConverter.GetBytes(1), new byte[1], BitConverter.GetBytes(2), "{}"u8.ToArray() }.SelectMany(part => part).ToArray();
                // Parsed by the base class from a memory stream, so each call feeds exactly one
                // frame.
                return ParseVideoStream(new AsyncStreamReader(new MemoryStream(frame)), CancellationToken.None);
            }
        }

        [Fact]
        public async Task AStreamSelectorLowersTheBitRateAgainAfterANetworkErrorWhileRefetchingTheStreams()
        {
            // A fixed camera id.
            var lobby = new Guid("c0000000-0000-4000-8000-000000000001");
            var selector = NewStreamSelector(new[] { VideoCompression.H264, VideoCompression.MJPEG }, (lobby, "Live", 1280));
            selector.SetVideoSource(lobby);
            await selector.LoadVideoSourceAsync();
            var refetches = new SemaphoreSlim(0);
            // Replaces the stream fetch after the first load: each refetch releases the semaphore
            // and then fails with a connect failure converted to a REST response exception.
            _scClient.Setup(c => c.GetEntitiesAsync<IStreamEntity>(It.IsAny<IEnumerable<Guid>>(), It.IsAny<FieldList>(), It.IsAny<CancellationToken?>()))
                .Callback(() => refetches.Release()).ThrowsAsync(new WebException("Network is unreachable", WebExceptionStatus.ConnectFailure).ToRestResponseException());
            // Port 0 lets the operating system choose a free port; server.Urls then holds the
            // address that was bound.
            var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            // ConnectStreamer is set to false in the phone's constructor initializer.
            var phone = new MobileClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker")) { ConnectStreamer = false };
            await phone.LogonAsync(new MobileBasicLogonInfo(server.Urls.First(), "admin", "admin"), CancellationToken.None);
            var stream = new PulledStream(phone);
            using var client = new Lantedor.Media.Gateway.Client.VideoClient(stream);
            await client.SetupAsync(lobby);
            Hand(client);

            // A current frame and then one produced 6 s earlier; the late frame is expected to
            // make the selector lower the bit rate and refetch the streams, which the semaphore
            // counts.
            await stream.ReceiveRawH264FrameAsync(DateTime.UtcNow);
            await stream.ReceiveRawH264FrameAsync(DateTime.UtcNow.AddSeconds(-6));
            Assert.True(await refetches.WaitAsync(TimeSpan.FromSeconds(5)));
            var loweredAgain = false;
            // Up to 50 more late frames, each followed by a 100 ms wait, so about 5 s in all, to
            // see a second lowering after the failed refetch.
            for (var i = 0; i < 50 && !loweredAgain; i++)
            {
                await stream.ReceiveRawH264FrameAsync(DateTime.UtcNow.AddSeconds(-6));
                loweredAgain = await refetches.WaitAsync(TimeSpan.FromMilliseconds(100));
            }

            Assert.True(loweredAgain);
            await server.StopAsync();
        }
    }
}
