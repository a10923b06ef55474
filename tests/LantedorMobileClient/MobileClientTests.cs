/*
 * Tests the mobile client's logon, certificate check, feature list and entity monitors against a
 * small HTTP server that runs in-process on a loopback port. MobileServer answers the two server
 * probes without credentials, and every other path only when the Basic header for admin and secret
 * is sent, so a wrong password gets a 401. Most tests build a fresh client with NewClient, log on
 * to their own MobileServer and then call the client. The server's Features array is read again on
 * each request, so a test fills it before the client asks. One test instead starts the full server
 * program from a changed copy of entities.json.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lantedor.Tests.MobileConnection
{
    public class MobileClientTests
    {
        /// <summary>
        /// Each call gives a new client with the same device registration, so no logon state
        /// carries over between tests. ConnectStreamer is set false here; the role-configuration
        /// test builds its client without this setting.
        /// </summary>
        private static MobileClient NewClient()
        {
            var registration = new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker");
            return new MobileClient(registration) { ConnectStreamer = false };
        }

        [Fact]
        public async Task LogonWithUserNameAndPassword()
        {
            using (var server = new MobileServer())
            {
                var client = NewClient();

                // The password differs from the one MobileServer checks, so every authenticated
                // path answers 401 with an InvalidCredentials logon result. The test expects the
                // client to turn that into its error message, stay logged off and record no
                // server.
                var refused = await client.LogonAsync(new MobileBasicLogonInfo(server.Url, "admin", "wrong"), CancellationToken.None);
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
                Assert.Equal("Invalid credentials", refused.ExtractErrorMessage());
                Assert.Equal(LogonState.LoggedOff, client.CurrentLogonState);
                Assert.Equal(string.Empty, client.LastLoadBalancedServerUsed);

                // The probes list no other servers, so the server used after a good logon is
                // expected to be exactly the URL given.
                var accepted = await client.LogonAsync(new MobileBasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);
                Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
                Assert.Equal(server.Url, client.LastLoadBalancedServerUsed);
            }
        }

        [Fact]
        public async Task CertificatesAreTrustedOnlyWhenEveryServerIsAccepted()
        {
            var asked = new List<string>();
            string outcome = null;
            // The validator records each URL it is asked about and rejects any URL containing
            // "bad". The two callbacks record whether the whole set ended trusted or rejected.
            var handler = new CertificateHandler(url =>
            {
                asked.Add(url);
                return Task.FromResult(!url.Contains("bad"));
            }, () => outcome = "trusted", () => outcome = "rejected");

            // The two URLs differ only in case, and a single lower-case ask is expected, so the
            // handler must merge URLs case-insensitively before asking.
            Assert.True(await handler.ValidateCertificates(new List<string> { "https://Main.example", "https://main.example" }));
            Assert.Equal(new[] { "https://main.example" }, asked);
            Assert.Equal("trusted", outcome);

            asked.Clear();
            // The bad URL comes first and is the only one asked about, so checking stops at the
            // first rejection.
            Assert.False(await handler.ValidateCertificates(new List<string> { "https://bad.example", "https://main.example" }));
            Assert.Equal(new[] { "https://bad.example" }, asked);
            Assert.Equal("rejected", outcome);

            // An empty list is not trusted. The outcome is not checked here, so either callback
            // may or may not run.
            Assert.False(await handler.ValidateCertificates(new List<string>()));
        }

        [Fact]
        public async Task FeatureManagerAnswersFromTheServersFeatureList()
        {
            var enabledId = Guid.NewGuid();
            var disabledId = Guid.NewGuid();
            using (var server = new MobileServer())
            {
                // Each feature is a descriptor (Id and Version) plus an Enabled flag, in the JSON
                // shape the client reads from /MobileFeatures.
                server.Features.Add(new JObject { ["Descriptor"] = new JObject { ["Id"] = enabledId, ["Version"] = "1.2.0.0" }, ["Enabled"] = true });
                server.Features.Add(new JObject { ["Descriptor"] = new JObject { ["Id"] = disabledId, ["Version"] = "1.0.0.0" }, ["Enabled"] = false });
                var client = NewClient();
                await client.LogonAsync(new MobileBasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);

                // Loading is called on the concrete FeatureManager, and it must come after logon
                // because /MobileFeatures needs the Basic header.
                await ((FeatureManager)client.FeatureManager).LoadFeaturesAsync();

                Assert.True(client.FeatureManager.IsEnabled(enabledId));
                Assert.False(client.FeatureManager.IsEnabled(disabledId));
                Assert.True(await client.FeatureManager.AreAllFeaturesRegisteredAsync(new List<FeatureDescriptor> { new FeatureDescriptor(enabledId, new Version(1, 1), "", "") }));
                Assert.False(await client.FeatureManager.AreAllFeaturesRegisteredAsync(new List<FeatureDescriptor> { new FeatureDescriptor(enabledId, new Version(2, 0), "", "") }));
            }
        }

        [Fact]
        public async Task ARoleConfigurationThatCannotBeReadFailsTheLogonWithItsOwnError()
        {
            // The mobile role's advanced settings are one setting instead of a list of them.
            var entities = JArray.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "entities.json")));
            // Sets the chosen entity's AdvancedSettings to a single object where a list is read.
            // The client's deserializer then fails on it during logon.
            entities.First(e => (string)e["Id"] == "5e1d0000-0000-4000-8000-000000000003")["AdvancedSettings"] = new JObject { ["Key"] = "SessionTimeout", ["Value"] = "30" };
            // The changed entities go to a temporary file whose path is passed with --entities.
            // Port 0 lets the OS pick a free port, read back through server.Urls.
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, entities.ToString());
            var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--entities", path });
            await server.StartAsync();
            var client = new MobileClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));

            // Record.ExceptionAsync captures the exception instead of failing the test, so the
            // assertion can check that the serializer's own exception type reaches the caller
            // unwrapped.
            var failure = await Record.ExceptionAsync(() => client.LogonAsync(new MobileBasicLogonInfo(server.Urls.First(), "admin", "admin"), CancellationToken.None));

            Assert.IsType<Newtonsoft.Json.JsonSerializationException>(failure);
            await server.StopAsync();
            System.IO.File.Delete(path);
        }

        [Fact]
        public async Task EntityMonitorsBuiltFromManyThreadsAtOnceLeaveTheClientAbleToBuildMore()
        {
            using (var server = new MobileServer())
            {
                var client = NewClient();
                await client.LogonAsync(new MobileBasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);

                // As at sign-on, where several services build their monitors at the same moment.
                using (var start = new Barrier(8))
                {
                    // Eight tasks wait at the barrier and then make 500 builds each, 4000 in all,
                    // at the same moment. LongRunning gives each task its own thread, so all eight
                    // can block on the barrier together without waiting for the thread pool to
                    // grow.
                    await Task.WhenAll(Enumerable.Range(0, 8).Select(_ => Task.Factory.StartNew(() =>
                    {
                        start.SignalAndWait();
                        for (int i = 0; i < 500; i++)
                            client.BuildEntityMonitor();
                    }, TaskCreationOptions.LongRunning)));
                }

                // After the concurrent burst, one more build on the calling thread must still
                // return a monitor.
                Assert.NotNull(client.BuildEntityMonitor());
            }
        }

        /// <summary>
        /// A mobile server on the loopback address: the server probes, the sign-on check of user
        /// admin with password secret, and the feature list.
        /// </summary>
        private sealed class MobileServer : IDisposable
        {
            /// <summary>
            /// Receives every request to Url; Dispose closes it, which also ends the serving loop.
            /// </summary>
            private readonly HttpListener _listener = new HttpListener();

            public MobileServer()
            {
                // Binding a TcpListener to port 0 makes the OS pick a free port. The port is read
                // and the socket released, so HttpListener can then register the same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
                probe.Stop();
                _listener.Prefixes.Add(Url + "/");
                _listener.Start();
                // The serving loop runs in the background and is not awaited; it lasts as long as
                // the listener is open.
                Task.Run(ServeAsync);
            }

            public string Url { get; }

            public JArray Features { get; } = new JArray();

            /// <summary>
            /// Requests are handled one at a time. GetContextAsync throws once the listener is
            /// closed, and the catch then ends the loop quietly.
            /// </summary>
            private async Task ServeAsync()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    // Every answer is JSON; the status and body come from Answer and are written
                    // before the response is closed.
                    var (status, body) = Answer(context.Request);
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = (int)status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            /// <summary>
            /// The probes are matched before the credential check, so they succeed without Basic
            /// credentials. Any other path is refused with a 401 unless the header equals the one
            /// built for admin and secret, and an unknown path with good credentials gets a 404.
            /// </summary>
            private (HttpStatusCode, string) Answer(HttpListenerRequest request)
            {
                string path = request.Url.AbsolutePath;
                if (path == "/serverInfo/addresses")
                    return (HttpStatusCode.OK, "{\"Servers\":[]}");
                if (path == "/serverInfo")
                    return (HttpStatusCode.OK, "{\"Load\":0}");
                if (request.Headers["Authorization"] != RestConnection.BuildBasicAuthorizationHeader("admin", "secret"))
                    return (HttpStatusCode.Unauthorized, "{\"LogonResult\":\"InvalidCredentials\"}");
                if (path == "/v2/help")
                    return (HttpStatusCode.OK, "{}");
                if (path == "/MobileFeatures")
                    return (HttpStatusCode.OK, Features.ToString());
                return (HttpStatusCode.NotFound, "{}");
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
