/*
 * Starts the server program in-process once per test and drives it with the phone's client code
 * over HTTP and WebSocket. xUnit builds a new ServerTests instance for each test, so
 * InitializeAsync and DisposeAsync give every test a fresh server, and any state a test changes,
 * such as a password, does not carry over. Each test signs on with fixed user and password pairs,
 * acts through the entity and client APIs, and checks status codes and the state it reads back.
 * Tests that wait on events capture the first one in a TaskCompletionSource and bound the wait
 * with WaitAsync.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Transport;
using Lantedor.Mobile.Application.Services;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lantedor.Tests.Server
{
    /// <summary>
    /// The phone's client against the server stand-in, started in-process on a free loopback port.
    /// </summary>
    public class ServerTests : IAsyncLifetime
    {
        /// <summary>
        /// Door entity read and unlocked by several tests; its Name is expected to be "Main
        /// entrance".
        /// </summary>
        private static readonly Guid DoorId = new Guid("d0000000-0000-4000-8000-000000000001");
        /// <summary>
        /// User entity that the tests treat as the account signed on as "operator": changing its
        /// password changes that logon, and messages sent to it reach the operator's client.
        /// </summary>
        private static readonly Guid OperatorId = new Guid("a0000000-0000-4000-8000-000000000002");
        private WebApplication _server;
        private string _url;

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system pick a free port, so parallel runs do not collide.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _url = _server.Urls.First();
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        private static WorkspaceSecurityCenterClient NewClient()
        {
            // Device name "Test phone" is what the camera-feed test later sees as "Test phone
            // camera".
            return new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
        }

        private async Task<WorkspaceSecurityCenterClient> SignOnAsync(string user, string password)
        {
            var client = NewClient();
            // The logon response is not checked here, and the 20-second token bounds the call;
            // tests that expect a refusal call LogonAsync themselves.
            await client.LogonAsync(new MobileBasicLogonInfo(_url, user, password), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            return client;
        }

        [Fact]
        public async Task ClientSignsOnAndFetchesAnEntity()
        {
            var client = await SignOnAsync("admin", "admin");

            var door = await client.GetEntityAsync<DoorEntity>(DoorId, "Name");

            Assert.Equal(LogonState.LoggedOn, client.CurrentLogonState);
            Assert.Equal("admin", client.IdentityClaims.UserName);
            Assert.NotEqual(Guid.Empty, client.MobileApplicationId);
            Assert.Equal("Main entrance", door.Name);
            client.Dispose();
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            var client = NewClient();

            // The refusal comes back as a response with a status code and logon result, which the
            // assertions read.
            var response = await client.LogonAsync(new MobileBasicLogonInfo(_url, "admin", "wrong"), CancellationToken.None);

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Equal("InvalidCredentials", response.LogonResult);
            Assert.False(client.IsLoggedOn);
        }

        [Fact]
        public async Task UnlockedDoorIsSentOnTheEventStream()
        {
            var client = await SignOnAsync("operator", "operator");
            var invalidated = new TaskCompletionSource<EntityInvalidatedArgs>();
            // The handler is attached before the unlock so that the invalidation cannot be missed,
            // and TrySetResult keeps only the first one without throwing on later ones.
            client.EntityInvalidated += (sender, args) => invalidated.TrySetResult(args);
            var door = await client.GetEntityAsync<DoorEntity>(DoorId, "IsLocked");

            var response = await door.UnlockAsync();
            // WaitAsync throws a TimeoutException if no invalidation arrives within 10 seconds.
            var changed = await invalidated.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // The entity is fetched again to read the state after the unlock instead of the one
            // held by door.
            var unlocked = await client.GetEntityAsync<DoorEntity>(DoorId, "IsLocked");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(DoorId, changed.Id);
            Assert.False(unlocked.IsLocked);
            client.Dispose();
        }

        [Fact]
        public async Task LicenceDetailsHaveEveryFlagOff()
        {
            var client = await SignOnAsync("admin", "admin");

            Assert.Equal(1, client.LicenseDetails.Version);
            Assert.False(client.LicenseDetails.VideoEnabled);
            Assert.False(client.LicenseDetails.AccessControlEnabled);
            Assert.False(client.LicenseDetails.AutoVuEnabled);
            Assert.False(client.LicenseDetails.MissionControlEnabled);
            Assert.False(client.LicenseDetails.PlanManagerBasic);
            client.Dispose();
        }

        [Fact]
        public async Task AnAdministratorHoldsEveryPrivilegeAndAnOperatorOnlyItsOwn()
        {
            var admin = await SignOnAsync("admin", "admin");
            var operatorClient = await SignOnAsync("operator", "operator");
            // Privilege that the admin account holds and the operator account does not.
            var addIncidentComment = new Guid("{269B79D9-003D-4647-BA58-605D03B1CAD3}");

            var adminsDoor = await admin.GetEntityAsync<DoorEntity>(DoorId, "Name");
            var operatorsDoor = await operatorClient.GetEntityAsync<DoorEntity>(DoorId, "Name");

            // The admin holds the full set of door privileges; the operator's door fails because
            // it lacks at least one of them.
            Assert.True(await adminsDoor.HasPrivilegesAsync(PrivilegeHelper.DoorPrivileges.ToList()));
            Assert.False(await operatorsDoor.HasPrivilegesAsync(PrivilegeHelper.DoorPrivileges.ToList()));
            Assert.Contains(addIncidentComment, admin.IdentityClaims.GrantedPrivileges);
            Assert.DoesNotContain(addIncidentComment, operatorClient.IdentityClaims.GrantedPrivileges);
            admin.Dispose();
            operatorClient.Dispose();
        }

        [Fact]
        public async Task TheMobileServerHoldsTheMapsAndVideoFeaturesSwitchedOn()
        {
            var client = await SignOnAsync("operator", "operator");

            Assert.True(client.FeatureManager.IsEnabled(KnownFeatures.MapsId));
            Assert.True(client.FeatureManager.IsEnabled(KnownFeatures.MobileVideoId));
            Assert.True(client.FeatureManager.IsEnabled(KnownFeatures.MobileVideoStreamingId));
            client.Dispose();
        }

        [Fact]
        public async Task ASignedOnUserChangesItsPasswordWhenTheOldOneMatches()
        {
            var client = await SignOnAsync("operator", "operator");
            var user = await client.GetEntityAsync<UserEntity>(OperatorId, "Name");

            // The wrong old password is refused with BadRequest and leaves the password as
            // "operator", which is why the next call, with "operator" as the old password,
            // succeeds.
            var wrongOld = await user.SafeUpdatePasswordAsync("Changed1", "wrong");
            var changed = await user.SafeUpdatePasswordAsync("Changed1", "operator");
            var again = NewClient();
            // A separate client signs on with the new password to show that the change took effect
            // on the server.
            var response = await again.LogonAsync(new MobileBasicLogonInfo(_url, "operator", "Changed1"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);

            Assert.Equal(HttpStatusCode.BadRequest, wrongOld.StatusCode);
            Assert.Equal(HttpStatusCode.OK, changed.StatusCode);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            client.Dispose();
            again.Dispose();
        }

        [Fact]
        public async Task AClientSignsOnAgainWithTheTokenItWasGiven()
        {
            var first = NewClient();
            var token = new TaskCompletionSource<string>();
            // Attached before LogonAsync so that the token applied during logon is captured.
            first.TokenApplied += (sender, data) => token.TrySetResult(data.Token);
            await first.LogonAsync(new MobileBasicLogonInfo(_url, "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            var again = NewClient();

            // A second client signs on with only the captured token, with no user name or
            // password, and still gets the admin identity.
            var response = await again.LogonAsync(new MobileTokenLogonInfo(_url, await token.Task.WaitAsync(TimeSpan.FromSeconds(10))), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("admin", again.IdentityClaims.UserName);
            first.Dispose();
            again.Dispose();
        }

        [Fact]
        public async Task AMessageReachesTheInboxOfItsRecipientOnly()
        {
            var sender = await SignOnAsync("admin", "admin");
            var recipient = await SignOnAsync("operator", "operator");
            var received = new TaskCompletionSource<Notification>();
            recipient.NotificationReceived += (source, notification) => received.TrySetResult(notification);
            bool senderNotified = false;
            // Counts any notification to the sender, so that the last assertion can show the
            // message went only to its recipient.
            sender.NotificationReceived += (source, notification) => senderNotified = true;
            var user = await sender.GetEntityAsync<UserEntity>(OperatorId, "Name");

            var first = await user.SendMessageAsync("On my way", null);
            // Two messages are sent, but the recipient's TaskCompletionSource keeps only the first
            // notification.
            var second = await user.SendMessageAsync("Almost there", null);
            var notification = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));

            Assert.Equal(HttpStatusCode.OK, first.StatusCode);
            Assert.Equal(HttpStatusCode.OK, second.StatusCode);
            Assert.True(notification.IsInMailbox);
            Assert.Equal(sender.IdentityClaims.UserId, notification.SourceEntity);
            Assert.True(recipient.TryGetActionFromNotification(notification, out ActionBase action));
            Assert.IsType<SendMessageAction>(action);
            // Checked only after the recipient's notification has arrived, so false means the
            // sender had received nothing by then.
            Assert.False(senderNotified);
            sender.Dispose();
            recipient.Dispose();
        }

        [Fact]
        public async Task TheDevicesApplicationTakesThePositionItShares()
        {
            var client = await SignOnAsync("operator", "operator");
            var application = new CachedMobileApplication(client);

            // UpdatePosition changes the cached application; UpdateAsync then sends that
            // application to the server, and the entity is read back with only its coordinates.
            bool updated = await application.UpdatePosition(new GeolocationPosition { Latitude = 45.5, Longitude = -73.6 });
            var response = await client.UpdateAsync(await application.GetApplicationAsync());
            var stored = await client.GetEntityAsync<MobileApplicationEntity>(client.MobileApplicationId, "Latitude", "Longitude");

            Assert.True(updated);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(45.5, stored.Latitude);
            Assert.Equal(-73.6, stored.Longitude);
            client.Dispose();
        }

        [Fact]
        public async Task TheDevicesCameraFeedCountsThePushedFramesUntilItEnds()
        {
            var client = await SignOnAsync("operator", "operator");
            // The same seven-byte array is pushed as each frame.
            var frame = new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 };

            var activation = await client.RegisterCameraFeedAsync(true, null);
            // The push stream opens after the activation; until then a frame is refused.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            // sent counts only pushes that succeed; a failed push waits 50 ms and tries again, so
            // the loop ends after three successes or at the deadline, and with fewer than three
            // the frame-count assertion fails.
            for (int sent = 0; sent < 3 && DateTime.UtcNow < deadline;)
            {
                try
                {
                    await client.UpdateCameraImageAsync(frame);
                    sent++;
                }
                catch (Exception)
                {
                    await Task.Delay(50);
                }
            }
            // The feed is ended only after the pushes, and the camera is then read through the
            // unit id returned by the activation.
            var ended = await client.RegisterCameraFeedAsync(false, null);
            var camera = await client.GetEntityAsync<CameraEntity>(activation.UnitId, "Name");

            Assert.True(activation.Success);
            Assert.True(ended.Success);
            // The count is read from the server's CameraFeeds service, not through the client.
            Assert.Equal(3, _server.Services.GetRequiredService<global::Server.CameraFeeds>().Frames(activation.UnitId));
            Assert.Equal("Test phone camera", camera.Name);
            client.Dispose();
        }

        [Fact]
        public async Task VideoClientReceivesDrawnJpegFrames()
        {
            // The WebSocket transport uses the same server URL and a basic authorization header
            // for admin.
            var video = new VideoClient(new WebSocketTransportClient(_url, RestConnection.BuildBasicAuthorizationHeader("admin", "admin")));
            var frame = new TaskCompletionSource<FrameEventArgs>();
            video.FrameReceived += (sender, args) => frame.TrySetResult(args);

            // Setting up this camera starts the frames; only the first one completes the
            // TaskCompletionSource above.
            await video.SetupAsync(new Guid("c0000000-0000-4000-8000-000000000001"));
            var received = await frame.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // Only the first two bytes of the received frame are compared.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, received.Data.Take(2).ToArray());
            await video.StopAsync();
        }
    }
}
