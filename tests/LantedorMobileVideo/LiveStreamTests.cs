/*
 * Tests the live stream page's view model against a mocked camera, network and persistent
 * settings, with the server's feature settings supplied by a mocked feature manager. The
 * constructor stubs the camera's resolutions, capture start and id, and the stored resolution and
 * frame rate. Each test then changes the network type or the capture timing and builds a fresh
 * view model with NewPage. Because the view model loads its lists and reacts to camera events
 * asynchronously, tests poll with Until before they assert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Video.Pages.Views;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Tests.MobileCore;
using Moq;
using Newtonsoft.Json;
using Lantedor.Mobile.Core.Navigation;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.Video
{
    /// <summary>
    /// The live stream page's view model over a camera and the features' settings of the server.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class LiveStreamTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts the app and gets fresh
        /// mocks. The collection attribute keeps these tests from running in parallel with others
        /// that share the application base.
        /// </summary>
        private readonly CoreTestApp _app = CoreTestApp.Start();
        private readonly Mock<ICameraService> _camera = new Mock<ICameraService>();
        private readonly Mock<IConnectivityService> _connectivity = new Mock<IConnectivityService>();
        private readonly Mock<IPersistentSettingsService> _settings = new Mock<IPersistentSettingsService>();

        public LiveStreamTests()
        {
            _camera.Setup(c => c.VideoStats).Returns(new VideoStats());
            // 1280x720 is 16:9 while 640x480 and 320x240 are both 4:3, so grouping these
            // resolutions by aspect ratio gives two choices.
            _camera.Setup(c => c.SupportedResolutions).Returns(new[] { new Resolution(1280, 720), new Resolution(640, 480), new Resolution(320, 240) });
            _camera.Setup(c => c.StartCameraCaptureAsync()).ReturnsAsync(true);
            _camera.Setup(c => c.GetCameraId()).Returns(Guid.NewGuid());
            // Stored settings of 320x240 at 8 frames per second; the picker test expects exactly
            // these values to be selected.
            _settings.Setup(s => s.LiveStreamResolution).Returns(new Resolution(320, 240));
            _settings.Setup(s => s.LiveStreamFrameRate).Returns(8);
        }

        private LiveStreamPageViewModel NewPage()
        {
            var features = new Mock<IFeatureManager>();
            features.Setup(f => f.GetFeature(KnownFeatures.MobileVideoId)).ReturnsAsync(new Feature { SpecificConfig = JsonConvert.SerializeObject(new MobileVideoConfig()) });
            // The recording test expects MaxRecordingTime to be one minute, so this 60000 is read
            // as milliseconds.
            features.Setup(f => f.GetFeature(KnownFeatures.MobileVideoStreamingId)).ReturnsAsync(new Feature { ServerSpecificConfig = "{\"MaxSequenceLength\":60000}" });
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.FeatureManager).Returns(features.Object);
            client.Setup(c => c.BuildEntityMonitor(It.IsAny<int>(), It.IsAny<int>(), null)).Returns(Mock.Of<IEntityCacheTask>());
            return new LiveStreamPageViewModel(Mock.Of<INavigationService>(), client.Object, _camera.Object, Mock.Of<IToastMessageService>(), _connectivity.Object, _settings.Object);
        }

        /// <summary>
        /// Polls every 20 ms and stops after about 5 s (250 polls) without failing, so a condition
        /// that is never met shows up in the assertions that follow.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            for (var waited = 0; !condition() && waited < 5000; waited += 20)
                await Task.Delay(20);
        }

        [Fact]
        public async Task TheCamerasRecordingCountsUpToTheServersSequenceLength()
        {
            _connectivity.Setup(c => c.IsWifi).Returns(true);
            var page = NewPage();
            await page.OnNavigatedTo(Mock.Of<NavigationParameters>());

            // IsRecording and State are stubbed before the event is raised, so any handler that
            // reads the camera already sees a recording camera.
            _camera.Setup(c => c.IsRecording).Returns(true);
            _camera.Setup(c => c.State).Returns(CameraState.Recording);
            _camera.Raise(c => c.StateChanged += null, new CameraStateEventArgs(CameraState.Recording, CameraState.Connecting));
            await Until(() => page.RecordingTimeElapsed >= TimeSpan.FromSeconds(1));

            Assert.Equal(TimeSpan.FromMinutes(1), page.MaxRecordingTime);
            Assert.True(page.IsRecording);
            Assert.True(page.RecordingTimeElapsed >= TimeSpan.FromSeconds(1));
            // Stops reporting recording before Destroy, so teardown sees a camera that is not
            // recording.
            _camera.Setup(c => c.IsRecording).Returns(false);
            page.Destroy();
        }

        [Fact]
        public async Task TheSettingsPickersShowTheCurrentValuesOnceTheirListsArrive()
        {
            Xamarin.Forms.DependencyService.RegisterSingleton(Mock.Of<IDeviceDisplayInfoService>());
            // Capture stays pending until SetResult below, so the page and its pickers exist
            // before the view model's lists arrive.
            var capture = new TaskCompletionSource<bool>();
            _camera.Setup(c => c.StartCameraCaptureAsync()).Returns(capture.Task);
            _connectivity.Setup(c => c.IsWifi).Returns(true);
            var view = new LiveStreamPage { BindingContext = NewPage() };
            // Takes the pickers from the StackLayouts directly under the page's Grid, in layout
            // order, which the expected values below follow: resolution, aspect ratio, frame rate.
            var pickers = ((Grid)view.Content).Children.OfType<StackLayout>().SelectMany(panel => panel.Children).OfType<Picker>().ToList();

            // "4:3" is the aspect ratio of the stored 320x240 resolution.
            var current = new object[] { new Resolution(320, 240), "4:3", 8 };
            capture.SetResult(true);
            await Until(() => current.SequenceEqual(pickers.Select(picker => picker.SelectedItem)));

            Assert.Equal(current, pickers.Select(picker => picker.SelectedItem));
        }

        [Fact]
        public async Task OnACellularNetworkTheCellularLimitsBoundTheSettings()
        {
            // A cellular network with cellular data allowed; no Wi-Fi stub, so IsWifi stays false.
            _connectivity.Setup(c => c.IsCellular).Returns(true);
            _settings.Setup(s => s.AllowCellularData).Returns(true);

            var page = NewPage();
            await Until(() => page.SupportedFrameRates != null);

            // On cellular the choices are bounded to frame rates 1 through 15 and to 320x240 as
            // the only resolution.
            Assert.Equal(Enumerable.Range(1, 15), page.SupportedFrameRates);
            Assert.Equal(new[] { new Resolution(320, 240) }, page.SupportedResolutionsByAspectRatio);
            Assert.True(page.CanRecord);
        }
    }
}
