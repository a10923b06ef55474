/*
 * Checks the QR scanning path from scanned text to navigation. The constructor registers the
 * Android scanner with the Xamarin.Forms dependency service, puts the scanning service and a Moq
 * navigation service into a fresh DryIoc container, and hands that container to the video module's
 * QrCodeHandler. Each test sets QR_CODE, scans, then checks what ScanAsync answered and which
 * navigation followed.
 */
using System;
using DryIoc;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Services;
using Lantedor.Mobile.Interfaces.Services;
using Moq;
using Lantedor.Mobile.Core.Navigation;
using Xunit;

namespace Lantedor.Tests.General
{
    /// <summary>
    /// The app's QR scanning reads the code through the phone's camera scanner (the text of
    /// QR_CODE), and hands its command to the video module's handler, as the modules register it.
    /// </summary>
    [Collection(nameof(Lantedor.Tests.MobileCore.ApplicationBaseTests))]
    public sealed class QrScanningTests
    {
        private static readonly Guid LobbyCamera = new Guid("c0000000-0000-4000-8000-000000000001");
        private readonly QrScanningService _scanning = new QrScanningService();
        private readonly Mock<INavigationService> _navigation = new Mock<INavigationService>();

        public QrScanningTests()
        {
            // xUnit builds a new instance for every test, so this registration runs again before
            // each scan.
            Xamarin.Forms.DependencyService.Register<IQrScanningServiceImp, global::AndroidHost.QrScanner>();
            var container = new Container();
            container.RegisterInstance<IQrScanningService>(_scanning);
            container.RegisterInstance(_navigation.Object);
            // The handler receives the container that holds both services, so its navigation
            // reaches _navigation, where the tests verify it.
            Lantedor.Mobile.Video.QrCodeHandler.Initialize(container);
        }

        [Fact]
        public async System.Threading.Tasks.Task ACameraCodeShowsThatCamerasLiveVideo()
        {
            // The text has three parts split by |: a prefix, the command DisplayVideo and the
            // camera id, which must come back as CameraId of the VideoPlayer navigation.
            Environment.SetEnvironmentVariable("QR_CODE", $"SCQRV1|DisplayVideo|{LobbyCamera}");

            Assert.True(await _scanning.ScanAsync("Scan QR code"));

            // CameraId is read by reflection, so the check holds whatever parameter type the
            // handler builds, as long as it has that property.
            _navigation.Verify(x => x.NavigateAsync(Lantedor.Mobile.Video.Pages.Pages.VideoPlayer.Id,
                It.Is<NavigationParameters>(p => (Guid)p.GetType().GetProperty("CameraId").GetValue(p) == LobbyCamera), null, true));
        }

        [Fact]
        public async System.Threading.Tasks.Task WithNoCodeTheScanIsCancelledAndNothingOpens()
        {
            // With the variable cleared there is no code, and ScanAsync must answer false without
            // navigating.
            Environment.SetEnvironmentVariable("QR_CODE", null);

            Assert.False(await _scanning.ScanAsync("Scan QR code"));

            _navigation.VerifyNoOtherCalls();
        }
    }
}
