/*
 * Receives server-admin notifications over a long-lived HTTP server-sent-events stream and passes
 * them to the base class's Streamer_* handlers. StartStreamerAsync cancels any earlier start and
 * closes and awaits the previous read loop. It then opens a GET on v2/ServerAdminStream, keeps the
 * SessionId response header as the streamer id, runs ReadStreamAsync in the background and finally
 * checks the login with VerifyConnectionAsync. ReadStreamAsync cuts the incoming text into events
 * at blank lines, and DispatchEvent parses each event's JSON and switches on its MsgType. Calls to
 * the server go the other way, as POSTs to an invoke URL built from the session id.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection.Streamers;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection.ServerAdminStreamers
{
    public class ServerAdminSSEStreamer : ServerAdminStreamerBase
    {
        /// <summary>
        /// Holds the SessionId header of the last start whose GET returned OK, and null before
        /// that.
        /// </summary>
        public override string StreamerConnectionId
        {
            get
            {
                return _streamerId;
            }
        }

        /// <summary>
        /// Carries the lowercased MsgType and the Payload object of an event that DispatchEvent has
        /// no case for.
        /// </summary>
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

        /// <summary>
        /// Raised from DispatchEvent, so it runs on the background read task, not on the caller of
        /// StartStreamerAsync.
        /// </summary>
        public event EventHandler<UnknownMessageEventArgs> UnknownMessageReceived;

        private string _streamerId = null;

        /// <summary>
        /// Reused by every read loop; StartStreamerAsync awaits a running loop before it starts
        /// another, so two loops never fill it at once.
        /// </summary>
        private char[] _buffer = new char[8192];

        /// <summary>
        /// The read loop of the current stream and the response it reads, closed and awaited
        /// before another stream starts reading.
        /// </summary>
        private Task _readTask = null;
        private WebResponse _readResponse = null;

        public ServerAdminSSEStreamer(IRestConnection parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Returns the GET's own status when it is not OK, RequestTimeout with the abort flag when
        /// cancelled, Unauthorized when login verification fails or throws, and OK otherwise.
        /// </summary>
        public override async Task<Client.Interfaces.IRestResponse> StartStreamerAsync(CancellationToken cancelToken)
        {
            // The read loop runs only while this flag is true, so it must be set before the new
            // loop starts.
            _streamerStarted = true;

            if (_startStreamerToken != null)
            {
                _startStreamerToken.Cancel();
                _startStreamerToken.Dispose();
                _startStreamerToken = null;
            }

            if (_readTask != null)
            {
                // Closing the response makes the old loop's pending read return zero or throw;
                // both paths report Disconnected and return, which lets the await finish.
                _readResponse.Close();
                await _readTask.ConfigureAwait(false);
                _readTask = null;
            }

            // Linked, so the caller's token or a later start or stop can each cancel the request.
            _startStreamerToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);

            _parent.ConfigureStreamer();
            await OnStateChangedAsync(StreamerBase.ConnectionState.Connecting);
            var response = await _parent.ExecuteWebRequestWithRetryAsync("v2/ServerAdminStream", "GET", null, x =>
            {
                x.ContentType = "text/event-stream";
                // -1 disables the request timeout, since the event stream stays open indefinitely.
                x.Timeout = -1;
                // Without buffering, events can be read as the server sends them instead of after
                // the response ends.
                x.AllowReadStreamBuffering = false;

            }, _startStreamerToken.Token).ConfigureAwait(false);

            HttpStatusCode statusCode = response.ExtractHttpStatusCode();
            // On failure the state is not moved to Connected, and no read loop is started.
            if (statusCode != HttpStatusCode.OK)
            {
                return new RestResponse(statusCode);
            }

            _streamerId = response.Headers.Get("SessionId");
            await OnStateChangedAsync(StreamerBase.ConnectionState.Connected);
            _readResponse = response;
            _readTask = Task.Run(() => ReadStreamAsync(response));
            _readTask.FireAndForget();

            // Cancellation is checked only here, after the read loop is already running; the true
            // flag marks an abort by the user.
            if (_startStreamerToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
            {
                _startStreamerToken = null;
                return new RestResponse(HttpStatusCode.RequestTimeout, true);// aborted by user
            }

            try
            {
                JObject logonResult = await VerifyConnectionAsync().ConfigureAwait(false);

                // Anything other than 200 in LoginResult counts as a failed logon.
                if (logonResult.SelectIntToken("LoginResult") != 200)
                {
                    return new RestResponse(HttpStatusCode.Unauthorized);
                }
            }
            catch (Exception)
            {
                return new RestResponse(HttpStatusCode.Unauthorized);
            }

            return new RestResponse(HttpStatusCode.OK);
        }

        /// <summary>
        /// Sends Disconnect while the session id is still set; if that call throws, the start token
        /// is not cancelled.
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
        /// Posts a body such as {"Method":"Disconnect","Params":[]} to the session's invoke URL and
        /// reads the result with Get&lt;T&gt;. A non-OK status throws. Without a session id no
        /// request is made and default(T) is returned.
        /// </summary>
        protected override async Task<T> InvokeOnStreamerAsync<T>(string method, params object[] args)
        {
            if(_streamerId != null)
            {
                JObject payload = new JObject();
                payload.Add("Method", method);
                // Params keeps the order of args, which the server matches positionally.
                payload.Add("Params", JArray.FromObject(args));
                Client.Interfaces.IRestResponse response = await _parent.ExecuteRequestAsync("v2/ServerAdminStream/" + _streamerId + "/invoke", "POST", payload.ToString());
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(String.Format("InvokeOnStreamerAsync failed with {0}", response.StatusCode));
                }
                return response.Get<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Same request as the generic overload, but any returned body is ignored.
        /// </summary>
        protected override async Task InvokeOnStreamerAsync(string method, params object[] args)
        {
            if (_streamerId != null)
            {
                JObject payload = new JObject();
                payload.Add("Method", method);
                payload.Add("Params", JArray.FromObject(args));
                Client.Interfaces.IRestResponse response = await _parent.ExecuteRequestAsync("v2/ServerAdminStream/" + _streamerId + "/invoke", "POST", payload.ToString());
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(String.Format("InvokeOnStreamerAsync failed with {0}", response.StatusCode));
                }
            }
        }


        /// <summary>
        /// Runs until the stream ends, the flag is cleared or any exception is thrown. Every one of
        /// those exits reports Disconnected, except a cleared flag, which just leaves the loop.
        /// </summary>
        private async Task ReadStreamAsync(WebResponse response)
        {
            try
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        StringBuilder data = new StringBuilder();
                        char previous = '\0';

                        // The flag is checked only between reads, so clearing it takes effect
                        // after the current read completes.
                        while (_streamerStarted)
                        {
                            // The count is in characters decoded by the StreamReader, not bytes.
                            var bytesRead = await streamReader.ReadAsync(_buffer, 0, _buffer.Length).WithTimeout(15000).ConfigureAwait(false);

                            // Zero means the server ended the stream or the response was closed by
                            // StartStreamerAsync.
                            if (bytesRead == 0)
                            {
                                // Nothing has been dispatched or we are done.
                                // We should close the connection.
                                await OnStateChangedAsync(StreamerBase.ConnectionState.Disconnected);
                                return;
                            }

                            // An event ends at two consecutive '\n'. For "data:{...}\n\n" the
                            // first newline is appended and the second dispatches "data:{...}\n";
                            // the trailing newline is whitespace to JObject.Parse.
                            for (int i = 0; i < bytesRead; i++)
                            {
                                // A third newline in a row dispatches an empty string, which
                                // DispatchEvent drops because it lacks the "data:" prefix.
                                if (_buffer[i] == '\n' && previous == '\n')
                                {
                                    // We have a data element.
                                    DispatchEvent(data.ToString());
                                    data.Length = 0;
                                }
                                else
                                {
                                    data.Append(_buffer[i]);
                                }

                                // previous survives between reads, so a "\n\n" split across two
                                // buffer fills is still detected.
                                previous = _buffer[i];
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // we should close the connection
                await OnStateChangedAsync(StreamerBase.ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Also ends the read loop indirectly: any exception from parsing or reading fields here
        /// propagates to ReadStreamAsync's catch and disconnects the stream.
        /// </summary>
        private void DispatchEvent(string data)
        {
            // Blocks that do not start with "data:" are dropped without raising anything.
            if (!data.StartsWith("data:"))
            {
                // not an event string
                return;
            }

            // Every "data:" occurrence is removed, so a multi-line event "data:a\ndata:b" becomes
            // "a\nb" before parsing.
            data = data.Replace("data:", string.Empty);

            JObject payload = JObject.Parse(data);

            // Lowercasing makes the MsgType match case-insensitive against the lowercase case
            // labels.
            string messageType = payload.SelectStringToken("MsgType").ToLower();

            JObject messageData = payload.SelectJObjectToken("Payload");

            switch (messageType)
            {
                // These two types are accepted and ignored.
                case "idle":
                case "connectionid":
                    break;

                case "serviceready":
                {
                    bool ready = messageData.SelectBoolToken("ready").Value;
                    Streamer_ServiceReadyUpdated(ready);
                }
                break;

                case "directorystarted":
                {
                    bool started = messageData.SelectBoolToken("started").Value;
                    Streamer_DirectoryStartedUpdated(started);
                }
                break;

                case "directoryready":
                {
                    bool ready = messageData.SelectBoolToken("ready").Value;
                    Streamer_DirectoryReadyUpdated(ready);
                }
                break;

                case "serveravailabilitystate":
                {
                    string state = messageData.SelectStringToken("State");
                    Streamer_ServerAvailabilityStateUpdated(state);
                }
                break;

                case "licensechanged":
                {
                    Streamer_LicenseChanged();
                }
                break;

                case "directorydatabaseupdated":
                {
                    JObject status = messageData.SelectJObjectToken("State");
                    Streamer_DirectoryDatabaseUpdated(status);
                }
                break;

                case "databaseoperationprogress":
                {
                    Guid id = messageData.SelectGuidToken("Id").Value;
                    int progress = messageData.SelectIntToken("progress").Value;
                    bool completed = messageData.SelectBoolToken("completed").Value;
                    bool success = messageData.SelectBoolToken("success").Value;
                    string msg = messageData.SelectStringToken("message");
                    string details = messageData.SelectStringToken("details");

                    Streamer_DatabaseOperationProgress(id, progress, completed, success, msg, details);
                }
                break;

                case "databaseupgradeprogress":
                {
                    Guid id = messageData.SelectGuidToken("Id").Value;
                    string title = messageData.SelectStringToken("title");
                    string state = messageData.SelectStringToken("state");
                    int progress = messageData.SelectIntToken("progress").Value;
                    string message = messageData.SelectStringToken("message");

                    Streamer_DatabaseUpgradeProgress(id, title, state, progress, message);
                }
                break;

                case "databaseupgradecompleted":
                {
                    Guid id = messageData.SelectGuidToken("Id").Value;
                    bool success = messageData.SelectBoolToken("success").Value;
                    string msg = messageData.SelectStringToken("message");
                    string details = messageData.SelectStringToken("details");

                    Streamer_DatabaseUpgradeCompleted(id, success, msg, details);
                }
                break;

                // Unrecognized types go to UnknownMessageReceived; with no subscriber they are
                // dropped.
                default:
                {
                    if (UnknownMessageReceived != null)
                    {
                        UnknownMessageReceived(this, new UnknownMessageEventArgs(messageType, messageData));
                    }
                }
                break;
            }
        }
    }
}
