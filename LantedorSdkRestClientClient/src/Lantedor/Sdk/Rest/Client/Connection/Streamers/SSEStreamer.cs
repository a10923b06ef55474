/*
 * Streams entity and request notifications from the server over a long-lived HTTP GET read as
 * Server-Sent Events, and sends commands back through a separate POST invoke endpoint.
 * StartStreamerAsync opens the GET, keeps its SessionId header as the connection id, runs
 * ReadStreamAsync in the background and then checks the logon with VerifyConnectionAsync.
 * ReadStreamAsync splits the text into events at blank lines and hands each one to DispatchEvent.
 * DispatchEvent parses the JSON and calls the base class handler for its message type. _readTask
 * and _readResponse tie one read loop to one start, so a new start ends the previous loop before
 * it begins its own.
 */
using System;
using System.Net;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json.Linq;
using System.IO;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Connection.Streamers
{
    public class SSEStreamer : StreamerBase
    {
        /// <summary>
        /// Session id taken from the stream response, and null until a start gets an OK response.
        /// While it is null, both invoke methods send nothing.
        /// </summary>
        private string _streamerId = null;

        /// <summary>
        /// Reused by every read. Only one loop reads into it at a time, because a start awaits the
        /// previous loop before it launches a new one.
        /// </summary>
        private char[] _buffer = new char[8192];

        /// <summary>
        /// The read loop of the current stream, awaited before another stream starts reading.
        /// </summary>
        private Task _readTask = null;

        /// <summary>
        /// The response the current read loop reads, closed before another stream starts reading.
        /// </summary>
        private WebResponse _readResponse = null;

        public override string StreamerConnectionId => _streamerId;

        public class UnknownMessageEventArgs : EventArgs
        {
            public string Message { get; set; }
            public JObject Payload { get; set; }

            public UnknownMessageEventArgs(string message, JObject payload)
            {
                Message = message;
                Payload = payload;
            }
        }

        public event EventHandler<UnknownMessageEventArgs> UnknownMessageReceived;

        public SSEStreamer(RestConnection parent)
           : base(parent)
        {
        }
        
        /// <summary>
        /// Returns OK only when the stream opened and the logon check reported 200. A non-OK HTTP
        /// status is passed back as is, and cancellation gives RequestTimeout. A failed or throwing
        /// logon check gives Unauthorized.
        /// </summary>
        public override async Task<IRestResponse> StartStreamerAsync(CancellationToken cancelToken)
        {
            _streamerStarted = true;

            // Cancels any earlier start still waiting on its request before a new linked source
            // replaces it.
            if (_startStreamerToken != null)
            {
                _startStreamerToken.Cancel();
                _startStreamerToken.Dispose();
                _startStreamerToken = null;
            }

            // Closing the old response makes its pending read end or fail. The awaited loop then
            // finishes and reports Disconnected before the new stream starts.
            if (_readTask != null)
            {
                _readResponse.Close();
                await _readTask.ConfigureAwait(false);
                _readTask = null;
            }

            _startStreamerToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
            
            _parent.ConfigureStreamer();

            await OnStateChangedAsync(ConnectionState.Connecting);

            var webResponse = await _parent.ExecuteWebRequestWithRetryAsync("v2/EntitiesStream?sse=true",
               "GET",
               null, 
               x =>
               {
                   x.ContentType = "text/event-stream";
                   // -1 removes the request timeout so the open-ended stream isn't cut off.
                   // Turning off read buffering lets events reach the read loop as they arrive.
                   x.Timeout = -1;
                   x.AllowReadStreamBuffering = false;
               },
               _startStreamerToken.Token).ConfigureAwait(false);

            var statusCode = webResponse.ExtractHttpStatusCode();
            if (statusCode != HttpStatusCode.OK)
                return new RestResponse(statusCode, false);

            // Later invoke calls address the stream by this id in their URL.
            _streamerId = webResponse.Headers.Get("SessionId");

            // The read loop runs in the background so the start can go on to verify the logon
            // while events already flow.
            // A later start closes this response, which ends its read loop.
            _readResponse = webResponse;
            _readTask = Task.Run(() => ReadStreamAsync(webResponse));
            _readTask.FireAndForget();

            // Awaited after the read loop starts, so events can arrive while the parent finishes
            // its connection work.
            await _parent.OnConnectionTask().ConfigureAwait(false);

            // Either the internal token or the caller's token counts here. This is the only exit
            // in this method that passes true.
            if (_startStreamerToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
            {
                _startStreamerToken = null;
                return new RestResponse(System.Net.HttpStatusCode.RequestTimeout, true);
            }

            try
            {
                var logonResult = await VerifyConnectionAsync().ConfigureAwait(false);
                int? logonStatusCode = logonResult.SelectIntToken("LoginResult");
                JObject reason = logonResult.SelectJObjectToken("FailedReason");

                // A missing LoginResult is null, which also differs from 200 and so counts as a
                // failed logon.
                if (logonStatusCode != 200)
                    return new RestResponse(System.Net.HttpStatusCode.Unauthorized, false, reason.ToString());
            }
            catch (Exception)
            {
                // Any exception from the check, including one from reading its result, becomes a
                // plain Unauthorized with no reason.
                return new RestResponse(HttpStatusCode.Unauthorized, false);
            }

            await OnStateChangedAsync(ConnectionState.Connected);
            return new RestResponse(System.Net.HttpStatusCode.OK, false);
        }

        /// <summary>
        /// The Disconnect call goes through the invoke endpoint and sends nothing when no session
        /// id has been received.
        /// </summary>
        protected override async Task StopStreamerInternalImplAsync()
        {
            await InvokeOnStreamerAsync("Disconnect").ConfigureAwait(false);

            if (_startStreamerToken != null)
            {
                _startStreamerToken.Cancel();
                _startStreamerToken = null;
            }
        }

        /// <summary>
        /// Posts {"Method": method, "Params": [args]} as JSON to the session's invoke URL and
        /// converts the response to T. A non-OK status throws, and with no session id it returns
        /// default(T) without sending anything.
        /// </summary>
        protected override async Task<T> InvokeOnStreamerAsync<T>(string method, params object[] args)
        {
            if (_streamerId != null)
            {
                var payload = new JObject();
                payload.Add("Method", method);
                payload.Add("Params", JArray.FromObject(args));

                var response = await _parent.ExecuteRequestAsync("v2/EntitiesStream/" + _streamerId + "/invoke",
                    "POST",
                    payload.ToString());

                if (response.StatusCode != HttpStatusCode.OK)
                    throw new Exception($"InvokeOnStreamerAsync failed with {response.StatusCode}");

                return response.Get<T>();
            }

            return default(T);
        }
        protected override async Task InvokeOnStreamerAsync(string method, params object[] args)
        {
            if (_streamerId != null)
            {
                var payload = new JObject();
                payload.Add("Method", method);
                payload.Add("Params", JArray.FromObject(args));

                var response = await _parent.ExecuteRequestAsync("v2/EntitiesStream/" + _streamerId + "/invoke",
                    "POST",
                    payload.ToString());

                if (response.StatusCode != HttpStatusCode.OK)
                    throw new Exception($"InvokeOnStreamerAsync failed with {response.StatusCode}");

            }
        }

        /// <summary>
        /// The specification for Server-Sent Events is defined at https://html.spec.whatwg.org/multipage/comms.html#server-sent-events.        
        /// </summary>
        private async Task ReadStreamAsync(WebResponse response)
        {
            // Any exception ends the loop and reports Disconnected, whether it comes from the read
            // or from a parse error in DispatchEvent.
            try
            {
                using (var responseStream = response.GetResponseStream())
                using (var stream = new StreamReader(responseStream))
                {
                    StringBuilder data = new StringBuilder();

                    // The flag is checked before each read, so the loop stops at the next chunk
                    // after it goes false.
                    while (_streamerStarted)
                    {
                        // Each read fills up to 8192 characters and goes through
                        // WithTimeout(15000). Any exception from it is handled by the catch below.
                        int read = await stream.ReadAsync(_buffer, 0, _buffer.Length).WithTimeout(15000).ConfigureAwait(false);

                        // Zero characters means the server closed the stream.
                        if (read == 0)
                        {
                            await OnStateChangedAsync(ConnectionState.Disconnected);
                            return;
                        }

                        for (int i = 0; i < read; i++)
                        {
                            // An event ends at an empty line: a newline right after a newline
                            // dispatches the collected text instead of being appended. For
                            // "data:{…}\n\n" the first '\n' is kept, and the second dispatches
                            // "data:{…}\n" and clears the builder. The builder carries a partial
                            // event across reads.
                            if (_buffer[i] == '\n' && data.Length > 0 && data[data.Length - 1] == '\n')
                            {
                                DispatchEvent(data.ToString());
                                data.Length = 0;
                            }
                            else
                            {
                                data.Append(_buffer[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string debug = e.ToString();
                await OnStateChangedAsync(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Only text starting with "data:" is handled, and other field or comment lines are
        /// dropped. The rest is parsed as one JSON object. Its MsgType, lowercased so matching
        /// ignores case, picks the handler, and its Payload holds the arguments.
        /// </summary>
        private void DispatchEvent(string data)
        {
            if (data.StartsWith("data:"))
            {
                data = data.Replace("data:", string.Empty);
                
                var payload = JObject.Parse(data);
                string type = payload.SelectStringToken("MsgType").ToLower();
                JObject innerPayload = payload.SelectJObjectToken("Payload");

                switch (type)
                {
                    case "entityinvalidated":
                        // Value on a missing Guid throws, which ends the read loop through its
                        // catch.
                        Guid id = innerPayload.SelectGuidToken("Id").Value;
                        string entityType = innerPayload.SelectStringToken("EntityType");
                        // Validflags is read as a long and narrowed to the uint the handler takes.
                        uint flags = (uint)innerPayload.SelectLongToken("Validflags").Value;
                        
                        Entity_Invalidated(id, entityType, flags);
                        break;

                    case "entityremoved":
                        Guid removedId = innerPayload.SelectGuidToken("Id").Value;
                        string removedEntityType = innerPayload.SelectStringToken("EntityType");

                        Entity_Removed(removedId, removedEntityType);
                        break;

                    case "entityadded":
                        Guid addedId = innerPayload.SelectGuidToken("Id").Value;
                        string addedEntityType = innerPayload.SelectStringToken("EntityType");

                        Entity_Added(addedId, addedEntityType);
                        break;

                    case "eventreceived":
                        Entity_EventReceived(innerPayload.ToString());
                        break;

                    case "queryreceived":
                        Report_QueryReceived(innerPayload.ToString());
                        break;

                    case "requestreceived":
                        Guid requestId = innerPayload.SelectGuidToken("Id").Value;
                        string request = innerPayload.SelectStringToken("Request");
                        Guid sourceUser = innerPayload.SelectGuidToken("SourceUser").Value;
                        Guid sourceApplication = innerPayload.SelectGuidToken("SourceApplication").Value;
                        // The Request field is itself a JSON string and is parsed a second time
                        // into an object.
                        Request_Received(requestId, JObject.Parse(request), sourceUser, sourceApplication);
                        break;

                    case "consolecommandrequestreceived":
                        Guid commandId = innerPayload.SelectGuidToken("Id").Value;
                        string group = innerPayload.SelectStringToken("GroupName");
                        string methodName = innerPayload.SelectStringToken("MethodName");
                        string param1 = innerPayload.SelectStringToken("Param1");
                        string param2 = innerPayload.SelectStringToken("Param2");
                        string param3 = innerPayload.SelectStringToken("Param3");
                        Request_ConsoleCommandReceived(commandId, group, methodName, param1, param2, param3);
                        break;

                    // server events that aren't handled in the client
                    case "idle":
                    // Known server messages that need no client action. They are ignored so they
                    // never reach the unknown-message path.
                    case "connectionid":
                        break;

                    // Unhandled types go to UnknownMessageReceived with the lowercased type and
                    // the inner payload. With no subscriber, they are only written to debug
                    // output, and only while the streamer is started.
                    default:
                        if (UnknownMessageReceived != null)
                            UnknownMessageReceived(this, new UnknownMessageEventArgs(type, innerPayload));
                        else
                        {
                            if (_streamerStarted)
                                System.Diagnostics.Debug.WriteLine("Unknown message : " + data);
                        }
                        break;
                }
            }
        }
    }
}
