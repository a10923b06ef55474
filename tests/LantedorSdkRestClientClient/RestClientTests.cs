/*
 * Tests the REST SDK client: transactions, entity models built from server JSON, reports, logon,
 * entity queries, the event stream, the entity cache and prefetcher, resources, the observable
 * dictionary and the role base. Most tests run the client against LoopbackServer, an HttpListener
 * on a free loopback port that checks Basic credentials for admin/secret and answers a fixed set
 * of paths with canned JSON. The server records the last entity and report URLs it received, so
 * tests can check the query strings the client builds. It also hands the first event stream opened
 * to SendEvent, which pushes events down it. Waits for events are capped at ten seconds, so a
 * missing event fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Role;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lantedor.Tests.SdkRestClient
{
    public class RestClientTests
    {
        /// <summary>
        /// Fixed ids shared by the server's answers and the assertions.
        /// </summary>
        private static readonly Guid DoorId = new Guid("6f5b1b1e-2a44-4c55-9d2e-0c1f6f0b7a10");
        private static readonly Guid AlarmId = new Guid("2c9d4e1a-7b3f-4f0e-8a61-5d2b9c0e4f37");

        /// <summary>
        /// The one door the server returns for entity queries; it is also used to check parsing.
        /// </summary>
        private static JObject DoorJson() => new JObject { ["Id"] = DoorId, ["Name"] = "Main door", ["EntityType"] = "Doors", ["RunningState"] = "Running" };

        [Fact]
        public async Task AQueuedCallsResultIsInOnceItsQueuingIsAwaited()
        {
            var connection = new Mock<IRestConnection>();
            // The transaction only needs a connection that can create a transaction.
            connection.Setup(c => c.CreateTransaction()).Returns(Mock.Of<IRestTransaction>());
            using (var transaction = new Transaction(connection.Object))
            {
                var call = new TaskCompletionSource<bool>();
                bool granted = false;

                // While the call is pending, the queued task cannot complete.
                Task queued = transaction.QueueAsync(call.Task, result => granted = result);
                Assert.False(queued.IsCompleted);
                // Completing the call runs the callback with its result before the queued task
                // finishes.
                call.SetResult(true);
                await queued;

                Assert.True(granted);
            }
        }

        [Fact]
        public void EntityModelIsFilledFromServerJson()
        {
            // The EntityType field decides which model class is built.
            var entity = new SecurityCenterClient().CreateEntityModel(DoorJson());

            var door = Assert.IsType<DoorEntity>(entity);
            Assert.Equal(DoorId, door.Id);
            Assert.Equal("Main door", door.Name);
            Assert.Equal("Running", door.RunningState);

            // Setting a field both updates the value and records it among the dirty fields.
            door.Name = "Side door";
            Assert.Equal("Side door", door.Name);
            Assert.Equal("Side door", (string)door.GetDirtyFields()["Name"]);
        }

        [Fact]
        public void ADeviceIsReadAsADeviceWhileAnIntrusionInputIsMadeForItsInterface()
        {
            // "Devices" maps to the plain device model.
            var device = new SecurityCenterClient().CreateEntityModel(new JObject { ["Id"] = DoorId, ["EntityType"] = "Devices" });

            Assert.IsType<DeviceEntity>(device);
            // Asking by interface yields the concrete class that implements it.
            Assert.IsType<IntrusionInputDeviceEntity>(SecurityCenterClient.CreateEntityFromType<IIntrusionInputDeviceEntity>());
        }

        [Fact]
        public async Task AlarmReportBecomesItsRequestAndItsRowsInstances()
        {
            using (var server = new LoopbackServer())
            {
                // With ConnectStreamer set to false, logon skips opening the event stream.
                var client = new SecurityCenterClient { ConnectStreamer = false };
                await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);

                // DynamicContext contains a space, & and #, all of which must be escaped in the
                // query string.
                var report = new AlarmReport { EntityLookup = true, MaxResultsCount = 10, DynamicContext = "Dock & yard #2" };
                report.Alarms.Add(AlarmId);
                report.States.Add("Active");
                var result = await client.QueryAsync<AlarmReportResult>(report);

                // The parameters come in this order, and the context is percent-encoded: space as
                // %20, & as %26 and # as %23.
                Assert.Equal($"/v2/reports/Alarms?MaxResultsCount=10&EntityLookup=True&Alarms={AlarmId}&States=Active&DynamicContext=Dock%20%26%20yard%20%232", server.LastReportRequest);
                var instance = Assert.Single(result.AlarmInstances);
                Assert.Equal(AlarmId, instance.Guid);
                Assert.Equal("Active", instance.State);
                Assert.Equal(2, instance.Priority);
                // Names come from the report's EntityLookup object, keyed by alarm id.
                Assert.Equal("Main alarm", result.EntityLookup[AlarmId]);
            }
        }

        [Fact]
        public async Task LogonAndEntityFetchGoThroughRestConnection()
        {
            using (var server = new LoopbackServer())
            {
                var client = new SecurityCenterClient { ConnectStreamer = false };

                // With the wrong password the server replies 401, and the client stays logged off.
                var refused = await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "wrong"), CancellationToken.None);
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
                Assert.False(client.IsLoggedOn);

                var response = await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.True(client.IsLoggedOn);

                var door = await client.GetEntityAsync<DoorEntity>(DoorId);
                Assert.Equal("Main door", door.Name);
                // StartsWith allows more fields to follow Id,Name.
                Assert.StartsWith($"/v2/Entities?Guids={DoorId}&Fields=Id,Name", server.LastEntityRequest);

                // A filter without fields asks for the client's default ones.
                Assert.Empty(await door.GetMembersAsync(new QueryFilter { Fields = null }));
                Assert.Equal($"/v2/Entities/{DoorId}/Members?Fields=Id,Name,EntityType,Description,RunningState", server.LastEntityRequest);
            }
        }

        [Fact]
        public async Task StreamEventReachesItsSubscriber()
        {
            using (var server = new LoopbackServer())
            {
                // Left at its default, the client opens the event stream during logon, and
                // SendEvent waits for that stream.
                var client = new SecurityCenterClient();
                var received = new TaskCompletionSource<EventBase>();
                // TrySetResult ignores any events that arrive after the first.
                client.EventReceived += (sender, args) => received.TrySetResult(args.Event);

                var response = await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);

                // Blocks until the stream is open, then writes a single event to it.
                server.SendEvent(new JObject { ["EventType"] = "AlarmTriggered", ["SourceEntity"] = DoorId });

                // WaitAsync turns a missing event into a TimeoutException after ten seconds.
                var @event = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.IsType<AlarmTriggeredEvent>(@event);
                Assert.Equal(DoorId, @event.SourceEntity);
                await client.LogoffAsync();
            }
        }

        [Fact]
        public async Task AnEventHandlerCanReadTheCacheThatCallsIt()
        {
            using (var server = new LoopbackServer())
            {
                var client = new SecurityCenterClient();
                await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);
                var cache = new EntityCacheTask(client, 10, 100);
                var read = new TaskCompletionSource<DoorEntity>();
                // The handler reads from the same cache that delivers the event, and it must
                // finish rather than block.
                await cache.DetectEntityEventAsync(DoorId, "AlarmTriggered", async e => read.TrySetResult(await cache.GetEntityAsync<DoorEntity>(DoorId)));

                server.SendEvent(new JObject { ["EventType"] = "AlarmTriggered", ["SourceEntity"] = DoorId });

                Assert.Equal("Main door", (await read.Task.WaitAsync(TimeSpan.FromSeconds(10))).Name);
                cache.Dispose();
                await client.LogoffAsync();
            }
        }

        [Fact]
        public async Task APrefetchFailsWhenTheServerCannotBeReached()
        {
            // Not in a using block, because it is shut down right after logon.
            var server = new LoopbackServer();
            var client = new SecurityCenterClient { ConnectStreamer = false };
            await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);
            // Closing the listener leaves the client pointing at an address that nothing answers.
            server.Dispose();

            using (var prefetcher = client.BuildPrefetcher(10, 100))
            {
                // The call must fail on its own within ten seconds. A TimeoutException here would
                // mean it hung until WaitAsync gave up.
                var failure = await Record.ExceptionAsync(() => prefetcher.GetEntityAsync<DoorEntity>(DoorId).WaitAsync(TimeSpan.FromSeconds(10)));
                Assert.NotNull(failure);
                Assert.IsNotType<TimeoutException>(failure);
            }
        }

        [Fact]
        public async Task AStreamStartedAgainNoLongerReadsTheEarlierOne()
        {
            using (var server = new LoopbackServer())
            {
                var client = new SecurityCenterClient();
                await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);

                // A second StartStreamerAsync replaces the stream that was opened at logon.
                Assert.Equal(HttpStatusCode.OK, (await client.Rest.StartStreamerAsync(CancellationToken.None)).StatusCode);

                // The client closed the earlier stream, so the server can no longer write to it.
                Assert.Throws<HttpListenerException>(() =>
                {
                    // SendEvent still writes to the first stream, because _stream keeps only the
                    // first writer. Writes are repeated with pauses because a closed connection
                    // may only show up after a few writes.
                    for (int i = 0; i < 10; i++, Thread.Sleep(100))
                        server.SendEvent(new JObject { ["EventType"] = "AlarmTriggered", ["SourceEntity"] = DoorId });
                });
                await client.LogoffAsync();
            }
        }

        [Fact]
        public async Task AResourceIsAskedAgainAfterItsRequestFailed()
        {
            var client = new SecurityCenterClient { ConnectStreamer = false };
            // That server is gone once logon returns, so the resource request fails and the given
            // default, "Cameras", comes back.
            using (var gone = new LoopbackServer())
                await client.LogonAsync(new BasicLogonInfo(gone.Url, "admin", "secret"), CancellationToken.None);
            Assert.Equal("Cameras", await ResourceTask.GetResourceAsync(client, 1234, "Cameras"));

            using (var server = new LoopbackServer())
            {
                await client.LogonAsync(new BasicLogonInfo(server.Url, "admin", "secret"), CancellationToken.None);
                // The failed lookup was not kept: the same id is asked of the new server, and its
                // text is returned.
                Assert.Equal("Text 1234", await ResourceTask.GetResourceAsync(client, 1234, "Cameras"));
            }
        }

        [Fact]
        public void AnObservableDictionaryReportsEachChangeWhereItStands()
        {
            var doors = new ObservableDictionary<Guid, string>();
            var changes = new List<(NotifyCollectionChangedEventArgs Change, int Count)>();
            // Each change is stored together with the count seen while the event is being raised.
            doors.CollectionChanged += (sender, e) => changes.Add((e, doors.Count));

            doors.Add(DoorId, "Main door");
            // A first entry is reported at index 0.
            Assert.Equal(0, changes[0].Change.NewStartingIndex);
            doors.Remove(DoorId);
            // The removal reports old index 0 and is raised after the entry is gone, since the
            // count is already 0.
            Assert.Equal((0, 0), (changes[1].Change.OldStartingIndex, changes[1].Count));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task AFeatureRegistrationThatCannotReadTheConfigFailsWithItsOwnError(bool register)
        {
            var unreadable = new InvalidOperationException("The role cannot be read");
            var cache = new Mock<IEntityCacheTask>();
            // The first read returns a role entity, and every read after it throws the given
            // error.
            cache.SetupSequence(c => c.GetEntityAsync<PluginRoleEntity>(It.IsAny<Guid>(), true, false))
                .ReturnsAsync(new PluginRoleEntity())
                .ThrowsAsync(unreadable);
            // The process-wide certificate callback is saved before the role is built.
            var trust = ServicePointManager.ServerCertificateValidationCallback;
            using (var role = new TestRole(cache.Object))
            {
                // It is put back right after, so whatever the role set there does not reach other
                // tests.
                ServicePointManager.ServerCertificateValidationCallback = trust;
                // The error must come out as the same instance, not wrapped, for both registering
                // and unregistering.
                Assert.Same(unreadable, await Record.ExceptionAsync(() => register
                    ? role.RegisterFeaturesAsync(new List<FeatureDescriptor>())
                    : role.UnregisterFeaturesAsync(new List<Guid>())));
            }
        }

        /// <summary>A role reading its entities from the cache given.</summary>
        private sealed class TestRole : RestRoleBase<RestRoleConfigToolData>
        {
            public TestRole(IEntityCacheTask cache) : base(Guid.NewGuid())
            {
                // Puts the given cache into the base class's _cacheTask field.
                _cacheTask = cache;
            }

            /// <summary>
            /// Neither plugin start nor request handling matters here, so both return completed
            /// tasks.
            /// </summary>
            public override Task StartPluginAsync(Guid roleInstanceId, Guid serverId, string restUrl, string token, string certThumbprint) => Task.CompletedTask;

            public override Task<string> ExecuteRequestAsync(JObject request, Guid sourceUserId, Guid sourceApplicationId) => Task.FromResult("");
        }

        /// <summary>A small server on 127.0.0.1 answering the calls the client makes.</summary>
        private sealed class LoopbackServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly TaskCompletionSource<StreamWriter> _stream = new TaskCompletionSource<StreamWriter>();

            public LoopbackServer()
            {
                // Binding to port 0 makes the OS pick a free port, which is then released and
                // reused for the listener.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = $"http://127.0.0.1:{port}";
                _listener.Prefixes.Add(Url + "/");
                _listener.Start();
                // Serves requests in the background for as long as the listener runs.
                Task.Run(ServeAsync);
            }

            public string Url { get; }

            /// <summary>
            /// Written by the answering tasks and read by the test.
            /// </summary>
            public string LastEntityRequest { get; private set; }

            public string LastReportRequest { get; private set; }

            public void SendEvent(JObject payload)
            {
                // Blocks until the client has opened the event stream and Answer has handed over
                // its writer.
                var writer = _stream.Task.Result;
                var message = new JObject { ["MsgType"] = "EventReceived", ["Payload"] = payload };
                // Server-sent event framing: one data line ended by a blank line, with
                // Formatting.None keeping the JSON on a single line.
                writer.Write("data:" + message.ToString(Newtonsoft.Json.Formatting.None) + "\n\n");
                writer.Flush();
            }

            private async Task ServeAsync()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once Dispose closes the listener, and that ends the
                    // loop.
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    // Each request is answered on its own task, so a stream that stays open does
                    // not hold up later requests.
                    _ = Task.Run(() => Answer(context));
                }
            }

            private void Answer(HttpListenerContext context)
            {
                var request = context.Request;
                var response = context.Response;
                string path = request.Url.AbsolutePath;
                // Every path, the stream included, requires the Basic header for admin/secret; any
                // other header gets a 401 with a logon result.
                if (request.Headers["Authorization"] != RestConnection.BuildBasicAuthorizationHeader("admin", "secret"))
                {
                    Reply(response, HttpStatusCode.Unauthorized, "{\"LogonResult\":\"InvalidCredentials\"}");
                }
                else if (path == "/v2/help")
                {
                    Reply(response, HttpStatusCode.OK, "{}");
                }
                else if (path == "/v2/Entities")
                {
                    // RawUrl keeps the query string exactly as sent, for the tests that check it.
                    LastEntityRequest = request.RawUrl;
                    Reply(response, HttpStatusCode.OK, new JObject { ["Results"] = new JArray(DoorJson()) }.ToString());
                }
                else if (path == $"/v2/Entities/{DoorId}/Members")
                {
                    LastEntityRequest = request.RawUrl;
                    Reply(response, HttpStatusCode.OK, "{\"Results\":[]}");
                }
                else if (path == "/v2/reports/Alarms")
                {
                    LastReportRequest = request.RawUrl;
                    // The row is a bare array, so the client takes each column by its position.
                    // The test checks only the alarm id, the "Active" state and the priority of 2
                    // read from it.
                    var row = new JArray(7, AlarmId, DateTime.UtcNow, DoorId, "AlarmTriggered", 0, DateTime.UtcNow, DateTime.MinValue, Guid.Empty, "", 0, 0, 0, "Active", Guid.Empty, DateTime.MinValue, false, "", 2, 0.0, 0.0);
                    var body = new JObject
                    {
                        ["Successful"] = true,
                        ["LastResult"] = true,
                        ["EntityLookup"] = new JObject { [AlarmId.ToString()] = "Main alarm" },
                        ["Results"] = new JArray(new JObject { ["Rows"] = new JArray { row } }),
                    };
                    Reply(response, HttpStatusCode.OK, body.ToString());
                }
                else if (path == "/v2/help/enumerations/Resources")
                {
                    // Echoes the requested id, so "Text 1234" shows that the id reached the
                    // server.
                    Reply(response, HttpStatusCode.OK, new JObject { ["Value"] = "Text " + request.QueryString["id"] }.ToString());
                }
                else if (path == "/v2/EntitiesStream")
                {
                    // This response is never closed and stays open as the event stream. The ":"
                    // comment line is flushed at once so the client receives the headers with the
                    // SessionId. Only the first writer reaches SendEvent, since TrySetResult
                    // ignores later ones.
                    response.ContentType = "text/event-stream";
                    response.Headers["SessionId"] = "session-1";
                    response.SendChunked = true;
                    var writer = new StreamWriter(response.OutputStream, new UTF8Encoding(false));
                    writer.Write(":\n\n");
                    writer.Flush();
                    _stream.TrySetResult(writer);
                }
                else if (path == "/v2/EntitiesStream/session-1/invoke")
                {
                    // Invoke calls on the session named in the stream's SessionId header succeed.
                    Reply(response, HttpStatusCode.OK, "{\"LoginResult\":200}");
                }
                else
                {
                    // Any other path gets a 404.
                    Reply(response, HttpStatusCode.NotFound, "{}");
                }
            }

            private static void Reply(HttpListenerResponse response, HttpStatusCode status, string body)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                // Status and content type are set before the body, because writing the body starts
                // sending the headers; Close then ends the response.
                response.StatusCode = (int)status;
                response.ContentType = "application/json";
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }

            public void Dispose()
            {
                // Stops the listener, which makes ServeAsync return.
                _listener.Close();
            }
        }
    }
}
