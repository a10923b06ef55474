/*
 * Specializes the REST connection for the mobile client: it names the mobile entity hub, retries
 * requests answered with 409 Conflict, and turns server push messages into .NET events. Messages
 * arrive either as SignalR hub callbacks or as SSE messages the base streamer does not recognize.
 * Both paths end in the same On… methods, so subscribers see the same events whatever the
 * transport. ConfigureStreamer wires the chosen streamer, and Dispose and DisposeAsync undo its
 * SSE subscription. Once the connection is up, OnConnectionTask hands control back to the parent
 * MobileClient for its after-logon work.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common.SignalREvent;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Connection.Streamers;
using Lantedor.Sdk.Rest.Client.Helpers;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using StatusCode = System.Net.HttpStatusCode;

namespace Lantedor.Mobile.Client
{
    public class MobileRestConnection : RestConnection
    {
        private IHubProxy _mediaHubProxy = null;
        private SemaphoreSlim _webSocketSem = new SemaphoreSlim(1);
        private MobileClient _parent;
        
        public string MobileUniqueDeviceId { get; set; }

        /// <summary>
        /// Sets the defaults shared by both public constructors. Through this(...) chaining it runs
        /// before their SetupConnection call, which supplies the address and credentials or token.
        /// </summary>
        private MobileRestConnection(MobileClient parent, StreamerType streamerType = StreamerType.Auto) : base(streamerType)
        {
            AppName = "Unknown";
            EntitiesStreamHubName = "MobileEntitiesStreamHub";
            _restConnectionTestUrl = "v2/help";
            _parent = parent;
        }

        public MobileRestConnection(MobileClient parent, StreamerType streamerType, string url, string username, string password) : this(parent, streamerType)
        {
            SetupConnection(url, username, password);
        }

        public MobileRestConnection(MobileClient parent, StreamerType streamerType, string url, string authorizationToken) : this(parent, streamerType)
        {
            SetupConnection(url, authorizationToken);
        }

        public override void Dispose()
        {
            // Detaches the handler added in ConfigureStreamer before base disposal, so this
            // connection stops handling SSE messages.
            if (_restStreamer is SSEStreamer sseStreamer)
            {
                sseStreamer.UnknownMessageReceived -= SSEStreamer_UnknownMessageReceived;
            }
            base.Dispose();
        }

        public override Task DisposeAsync()
        {
            if (_restStreamer is SSEStreamer sseStreamer)
            {
                sseStreamer.UnknownMessageReceived -= SSEStreamer_UnknownMessageReceived;
            }
            return base.DisposeAsync();
        }

        public event Action<JObject> MobileRegistered;

        public event Action<bool> ConnectionForceDropped;

        public event EventHandler<ReceiveTimelineContentArgs> VideoReceiveTimelineContent;

        public event EventHandler<TeardownArgs> VideoTeardown;

        public event EventHandler<ReceivePlayerStateArgs> VideoReceivePlayerState;

        public event EventHandler<ReceiveStreamingConnectionStatusArgs> VideoReceiveStreamingConnectionStatus;

        public event EventHandler<ReceiveErrorDetailsArgs> VideoReceiveErrorDetails;

        public event EventHandler<ReceivePlaySpeedChangeArgs> VideoReceivePlaySpeedChange;

        public override void ConfigureStreamer()
        {
            // On SignalR, the mobile entity hub proxy gets the registration, disconnect and fetch
            // callbacks. A second proxy for MediaHub is created on the same hub connection to
            // receive the per-stream video callbacks.
            if (_restStreamer is SignalRStreamer signalRStreamer)
            {
                signalRStreamer.HubProxy.On<string>("mobileRegistered", (payload) =>
                {
                    OnMobileRegistered(JObject.Parse(payload));
                });

                signalRStreamer.HubProxy.On<bool>("disconnectRequest", tryReconnect =>
                {
                    OnDisconnectRequest(tryReconnect);
                });

                signalRStreamer.HubProxy.On("fetchEvent", () =>
                {
                    // The task is not awaited, so the hub callback returns at once while the
                    // events are fetched.
                    FetchEventRequestAsync().FireAndForget();
                });

                _mediaHubProxy = signalRStreamer.HubConnection.CreateHubProxy("MediaHub");

                _mediaHubProxy.On<Guid, PlayerState>("receivePlayerState", OnReceivePlayerState);
                _mediaHubProxy.On<Guid, StreamingStatus>("receiveStreamingConnectionStatus", OnReceiveStreamingConnectionStatus);
                _mediaHubProxy.On<Guid, ErrorDetails>("receiveErrorDetails", OnReceiveErrorDetails);
                _mediaHubProxy.On<Guid, PlaySpeedChange>("receivePlaySpeedChange", OnReceivePlaySpeedChange);
                _mediaHubProxy.On<Guid, TimelineContentUpdate>("receiveTimelineContent", OnReceiveTimelineContent);
                _mediaHubProxy.On<Guid, string>("teardown", OnStreamTeardown);
            }
            else
            {
                // Any streamer that is not SignalR is taken to be an SSEStreamer. Its unrecognized
                // messages are routed to SSEStreamer_UnknownMessageReceived.
                var sseStreamer = _restStreamer as SSEStreamer;
                sseStreamer.UnknownMessageReceived += SSEStreamer_UnknownMessageReceived;
            }
        }

        public override Task OnConnectionTask()
        {
            // Runs the parent client's after-logon work with LogonState.LoggedOn and no
            // cancellation token.
            return _parent.AfterLogonOperationAsync(LogonState.LoggedOn, CancellationToken.None);
        }

        public void OnMobileRegistered(JObject payload)
        {
            MobileRegistered?.Invoke(payload);
        }

        public void OnDisconnectRequest(bool tryReconnect)
        {
            ConnectionForceDropped?.Invoke(tryReconnect);
        }

        /// <summary>
        /// Calls the base method again each time the response is 409 Conflict, waiting RetryDelay
        /// between tries; any other status is returned at once. Continue jumps to the while test.
        /// With RetryCount 2 and a server that keeps answering Conflict, retryCount goes 1, 2, 3
        /// over three calls, and the third Conflict response is returned after one last delay.
        /// </summary>
        public override async Task<WebResponse> ExecuteWebRequestWithRetryAsync(string uri, string method, object body, Action<HttpWebRequest> modifyRequest = null, CancellationToken? cancelToken = null)
        {
            uint retryCount = 0;
            WebResponse lastResponse;

            do
            {
                lastResponse = await base.ExecuteWebRequestWithRetryAsync(uri, method, body, modifyRequest, cancelToken).ConfigureAwait(false);
                var converted = lastResponse.ExtractHttpStatusCode();
                if (converted == StatusCode.Conflict)
                {
                    retryCount++;
                    await Task.Delay(RetryDelay).ConfigureAwait(false);
                    continue;
                }
                else
                {
                    break;
                }
            } while (retryCount <= RetryCount);

            return lastResponse;
        }
        
        #region Events/Methods

        /// <summary>
        /// Fetches pending events from the server and hands each one to the streamer
        /// </summary>
        private async Task FetchEventRequestAsync()
        {
            // Only a 200 response with a non-empty body is parsed. The body must be a JSON array
            // of string entries, and each entry is passed in array order to the streamer's
            // Entity_EventReceived.
            var response = await ExecuteRequestAsync("/Mobile/SessionEvent", "GET", "").ConfigureAwait(false);
            if (response.StatusCode == StatusCode.OK && response.Body.Length > 0)
            {
                JArray array = JArray.Parse(response.Body);
                foreach (var entry in array)
                {
                    _restStreamer?.Entity_EventReceived(entry.Value<string>());
                }
            }
        }

        #region ForcedVideo

        /// <summary>
        /// Each of these handlers wraps the stream id and payload in its args type and raises the
        /// matching Video… event, with this connection as sender. They serve both the MediaHub
        /// callbacks and the SSE switch below.
        /// </summary>
        private void OnReceiveTimelineContent(Guid streamId, TimelineContentUpdate timelineContentUpdate)
        {
            VideoReceiveTimelineContent?.Invoke(this, new ReceiveTimelineContentArgs(streamId, timelineContentUpdate));
        }

        private void OnStreamTeardown(Guid streamId, string reason)
        {
            VideoTeardown?.Invoke(this, new TeardownArgs(streamId, reason));
        }

        private void OnReceivePlayerState(Guid streamId, PlayerState playerState)
        {
            VideoReceivePlayerState?.Invoke(this, new ReceivePlayerStateArgs(streamId, playerState));
        }

        private void OnReceiveStreamingConnectionStatus(Guid streamId, StreamingStatus status)
        {
            VideoReceiveStreamingConnectionStatus?.Invoke(this, new ReceiveStreamingConnectionStatusArgs(streamId, status));
        }

        private void OnReceiveErrorDetails(Guid streamId, ErrorDetails errorDetails)
        {
            VideoReceiveErrorDetails?.Invoke(this, new ReceiveErrorDetailsArgs(streamId, errorDetails));
        }

        private void OnReceivePlaySpeedChange(Guid streamId, PlaySpeedChange speedChange)
        {
            VideoReceivePlaySpeedChange?.Invoke(this, new ReceivePlaySpeedChangeArgs(streamId, speedChange));
        }

        #endregion

        private void SSEStreamer_UnknownMessageReceived(object sender, SSEStreamer.UnknownMessageEventArgs e)
        {
            // Message names here are lower case. Each media case reads StreamId plus one named
            // object from the payload, converts that object with ToObject and calls the same
            // handler the SignalR path uses. Messages not listed fall through the switch and are
            // ignored.
            switch (e.Message)
            {
                case "errordetailsmediaconnection":
                    var streamId = e.Payload.SelectGuidToken("StreamId").Value;
                    var errorDetailsJObject = e.Payload.SelectJObjectToken("ErrorDetails");
                    var errorDetails = errorDetailsJObject.ToObject<ErrorDetails>();
                    OnReceiveErrorDetails(streamId, errorDetails);
                    break;
                case "timelinecontentmediaconnection":
                    var timelineStreamId = e.Payload.SelectGuidToken("StreamId").Value;
                    var timelineContentUpdateJObject = e.Payload.SelectJObjectToken("TimelineContentUpdate");
                    var timelineContentUpdate = timelineContentUpdateJObject.ToObject<TimelineContentUpdate>();
                    OnReceiveTimelineContent(timelineStreamId, timelineContentUpdate);
                    break;
                case "playspeedchangemediaconnection":
                    var playSpeedStreamId = e.Payload.SelectGuidToken("StreamId").Value;
                    var playSpeedChangeJObject = e.Payload.SelectJObjectToken("PlaySpeedChange");
                    var playSpeedChange = playSpeedChangeJObject.ToObject<PlaySpeedChange>();
                    OnReceivePlaySpeedChange(playSpeedStreamId, playSpeedChange);
                    break;
                case "streamingstatusmediaconnection":
                    var statusStreamId = e.Payload.SelectGuidToken("StreamId").Value;
                    var streamingStatusJObject = e.Payload.SelectJObjectToken("StreamingStatus");
                    var streamingStatus = streamingStatusJObject.ToObject<StreamingStatus>();
                    OnReceiveStreamingConnectionStatus(statusStreamId, streamingStatus);
                    break;
                case "statemediaconnection":
                    var playerStateStreamId = e.Payload.SelectGuidToken("StreamId").Value;
                    var playerStateJObject = e.Payload.SelectJObjectToken("PlayerState");
                    var playerState = playerStateJObject.ToObject<PlayerState>();
                    OnReceivePlayerState(playerStateStreamId, playerState);
                    break;
                case "disconnectrequest":
                    // TryReconnect reaches ConnectionForceDropped exactly as the SignalR
                    // disconnectRequest argument does.
                    var tryReconnect = e.Payload.SelectBoolToken("TryReconnect").Value;
                    OnDisconnectRequest(tryReconnect);
                    break;
                case "mobileregistered":
                    // The payload is passed on as it stands, whereas the SignalR path first parses
                    // a JSON string.
                    OnMobileRegistered(e.Payload);
                    break;
                case "teardownmediaconnection":
                    var teardownStreamId = e.Payload.SelectGuidToken("StreamId").Value;
                    var reason = e.Payload.SelectStringToken("Reason");
                    OnStreamTeardown(teardownStreamId, reason);
                    break;
                case "fetchevent":
                    // The task is not awaited, so the SSE handler returns at once, as in the
                    // SignalR fetchEvent callback.
                    FetchEventRequestAsync().FireAndForget();
                    break;
            }
        }

        #endregion
    }
}
