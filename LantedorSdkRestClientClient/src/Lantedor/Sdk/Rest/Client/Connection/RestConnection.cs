/*
 * Sends HTTP requests to a REST server and runs a push streamer, using either SignalR or
 * server-sent events, behind one connection object. A request goes from ExecuteRequestAsync or
 * GetStreamedJsonAsync to ExecuteWebRequestWithRetryAsync, which retries connection failures. From
 * there it goes to ExecuteWebRequestAsync and BuildRequestAsync, which put together the URL,
 * authorization, extra headers and body. Authorization, retry settings and the app-name header are
 * shared state, and the setters pass the first two on to the streamer so both channels use the
 * same values. Streamer events are raised again through this class's own events, and filter, query
 * and invoke calls go to the streamer built in the constructor. Traffic sizes and timings are
 * collected in Stats.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection.Streamers;
using Lantedor.Sdk.Rest.Client.Helpers;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    public class RestConnection : IDisposable, IRestConnection
    {
        #region Enums
        /// <summary>
        /// Chooses the streamer that BuildStreamer creates: SignalR gives a SignalRStreamer, and
        /// both SSE and Auto give an SSEStreamer.
        /// </summary>
        public enum StreamerType { SignalR, SSE, Auto }
        #endregion

        #region Fields
        /// <summary>
        /// Pause in milliseconds between readiness probes in WaitForRestReadyAsync. The pause is
        /// not cancellable, so a cancel can take up to this long to be noticed.
        /// </summary>
        protected const int WaitForRestDelay = 3000;
        /// <summary>
        /// A GET whose relative URI is longer than this many characters is sent as a POST with a
        /// method-override header, and its query string is moved into the body.
        /// </summary>
        protected const int MaxUriLength = 2000;
        private const int MaxHubCallDelay = 60000;
        /// <summary>
        /// Set as HttpWebRequest.Timeout, in milliseconds, on every request built here.
        /// </summary>
        private const int RestCallFallbackTimeout = 40000;
        protected StreamerBase _restStreamer;

        /// <summary>
        /// Raw Authorization header value. It is set through AuthorizationHeader so the streamer
        /// gets the same value.
        /// </summary>
        protected string _authorizationHeader;
        protected object _lock = new object();
        /// <summary>
        /// Extra request headers keyed by header name. Each entry repeats the name inside the pair,
        /// so BuildRequestAsync can copy the pairs directly. They are applied after the built-in
        /// headers, so an entry with the same name replaces a built-in one.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> _additionalHeaders = new Dictionary<string, KeyValuePair<string, string>>();

        /// <summary>
        /// Path part to be used for testing the connection with the server, will be completed with the servers URI
        /// </summary>
        protected string _restConnectionTestUrl = "v2/help";

        /// <summary>
        /// Matches any character that is not an ASCII letter, digit, space, dot, underscore or
        /// hyphen. NormalizeValue deletes these matches.
        /// </summary>
        static readonly Regex NormalizeRegex = new Regex("[^a-zA-Z0-9 ._-]", RegexOptions.Compiled);

        protected string _appName = "Unknown";
        /// <summary>
        /// Number of extra attempts after the first one for connection-related failures; 0 means a
        /// single attempt.
        /// </summary>
        protected uint _retryCount = 0;
        protected TimeSpan _retryDelay = TimeSpan.Zero;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the Rest server URL
        /// </summary>
        public string RestServerUrl { get; private set; }

        public string AuthorizationHeader
        {
            get
            {
                return _authorizationHeader;
            }

            set
            {
                _authorizationHeader = value;
                // Keeps the streamer's authorization in step with the HTTP requests. This relies
                // on the streamer built in the constructor still being present.
                _restStreamer.AuthorizationHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets the app name of this connection. This name will persist across logon and logoff, and during streaming events.
        /// </summary>
        public string AppName
        {
            get { return _appName; }
            set
            {
                // Stores the name in normalized form and also publishes it as the RestAppName
                // header, so every later request carries it. For example, "My App#1!" becomes "My
                // App1".
                _appName = NormalizeValue(value);
                AddAdditionalHeader("RestAppName", _appName);
            }
        }

        /// <summary>
        /// False when there is no streamer, for example after Dispose.
        /// </summary>
        public bool StreamerStarted => _restStreamer?.StreamerStarted == true;

        public ConnectionStats ConnectionStats => Stats;

        /// <summary>
        /// Gets or sets if this instance can impersonate a user when sending requests.
        /// </summary>
        public bool AllowImpersonate { get; set; }

        /// <summary>
        /// Gets or sets the name of the hub that will be used for entities.
        /// </summary>
        public string EntitiesStreamHubName { get; set; }

        ///<summary>
        /// Delay to wait between consecutive retries for failed requests
        /// </summary>
        public TimeSpan RetryDelay
        {
            get
            {
                return _retryDelay;
            }
            set
            {
                _retryDelay = value;
                // Copied to the streamer so both channels share the same delay setting.
                _restStreamer.RetryDelay = value;
            }
        }

        /// <summary>
        /// The maximum amount of retries to perform
        /// </summary>
        public uint RetryCount
        {
            get
            {
                return _retryCount;
            }
            set
            {
                _retryCount = value;
                // Copied to the streamer so both channels share the same retry limit.
                _restStreamer.RetryCount = value;
            }
        }

        /// <summary>
        /// Returns an empty filter instead of failing when no streamer exists.
        /// </summary>
        public EventFilter CurrentEventFilter => _restStreamer == null ? new EventFilter() : _restStreamer.CurrentEventFilter;

        /// <summary>
        /// Gets or sets the custom certificate validation callback (used for self-signed certificates for example)
        /// </summary>
        public Func<string, CertificateValidationData, bool> CertificateValidationCallback { get; set; }

        public string StreamerConnectionId => _restStreamer.StreamerConnectionId;

        public ConnectionStats Stats { get; private set; } = new ConnectionStats();

        public ReadOnlyDictionary<string, KeyValuePair<string, string>> AdditionalHeaders
        {
            get
            {
                // Wraps the live dictionary, so headers added later with AddAdditionalHeader show
                // through a view returned earlier, while callers cannot change the headers through
                // this view.
                return new ReadOnlyDictionary<string, KeyValuePair<string, string>>(_additionalHeaders);
            }
        }

        public virtual StreamerBase.ConnectionState StreamerConnectionState => _restStreamer.StreamerConnectionState;

        public StreamerBase Streamer => _restStreamer;

        /// <summary>
        /// When true, RequestExecuted gets the current stack trace with each request; otherwise it
        /// gets an empty string.
        /// </summary>
        public bool GenerateCallStackInfo { get; set; }  = false;

        public bool OptimizeTransactions => true;
        #endregion Properties

        #region Events
        /// <summary>
        /// Occurs when the streamer connection state changes.
        /// </summary>
        public event Action<StreamerBase.ConnectionState> SignalRStateChanged;
        public event Action<Guid, string, uint> EntityInvalidated;
        public event Action<Guid, string> EntityRemoved;
        public event Action<Guid, string> EntityAdded;
        public event Action<JObject> EventReceived;
        public event Action<JObject> QueryReceived;

        public event Action<Guid, JObject, Guid, Guid> RequestReceived;
        public event Action<Guid, string, string, string, string, string> ConsoleCommandRequestReceived;
        public event Action<HttpWebRequest, string> RequestExecuted;
        public event EventHandler UnauthorizedAccess;
        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RestConnection"/> class.
        /// </summary>
        public RestConnection(StreamerType streamerType = StreamerType.SignalR)
        {
            // The streamer must exist before the handlers below attach to it and before any setter
            // passes values on to it.
            BuildStreamer(streamerType);

            // Each streamer event is relayed through the matching public event of this class, so
            // subscribers never need to touch the streamer.
            _restStreamer.StreamerStateChanged += Streamer_StreamerStateChanged;
            _restStreamer.EntityInvalidated += Streamer_EntityInvalidated;
            _restStreamer.EntityRemoved += Streamer_EntityRemoved;
            _restStreamer.EntityAdded += Streamer_EntityAdded;
            _restStreamer.EventReceived += Streamer_EventReceived;

            _restStreamer.QueryReceived += Streamer_QueryReceived;

            _restStreamer.RequestReceived += Streamer_RequestReceived;
            _restStreamer.ConsoleCommandRequestReceived += Streamer_ConsoleCommandRequestReceived;

            EntitiesStreamHubName = "EntitiesStreamHub";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestConnection"/> class.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public RestConnection(string url, string username, string password, StreamerType streamerType = StreamerType.SignalR) : this(streamerType)
        {
            // Runs after the parameterless constructor has built the streamer, which the
            // AuthorizationHeader setter needs.
            SetupConnection(url, username, password);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestConnection"/> class.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="authorizationToken">The authorizationToken.</param>
        public RestConnection(string url, string authorizationToken, StreamerType streamerType = StreamerType.SignalR) : this(streamerType)
        {
            SetupConnection(url, authorizationToken);
        }
        #endregion Constructors

        // do not expose this, it's an implementation detail
        private void RemoveReferenceFromStreamer()
        {
            // Detaches the relay handlers listed below, so the streamer no longer holds this
            // connection as a subscriber.
            if (_restStreamer != null)
            {
                _restStreamer.StreamerStateChanged -= Streamer_StreamerStateChanged;
                _restStreamer.EntityInvalidated -= Streamer_EntityInvalidated;
                _restStreamer.EntityRemoved -= Streamer_EntityRemoved;
                _restStreamer.EntityAdded -= Streamer_EntityAdded;
                _restStreamer.EventReceived -= Streamer_EventReceived;
                _restStreamer.QueryReceived -= Streamer_QueryReceived;

                _restStreamer.ConsoleCommandRequestReceived -= Streamer_ConsoleCommandRequestReceived;
            }
        }

        public virtual void Dispose()
        {

            // Disposes the streamer first and then unhooks it. Afterwards the connection has no
            // streamer and no server URL, so members that pass calls to the streamer have nothing
            // to call.
            if (_restStreamer != null)
            {
                _restStreamer.Dispose();
                RemoveReferenceFromStreamer();
            }

            _restStreamer = null;

            RestServerUrl = null;
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the body of a derived class's
        /// constructor.
        /// </summary>
        public virtual void BuildStreamer(StreamerType streamerType = StreamerType.SignalR)
        {
            if (streamerType == StreamerType.SignalR)
            {
                _restStreamer = new SignalRStreamer(this);
            }
            else
            {
                _restStreamer = new SSEStreamer(this);
            }
        }

        /// <summary>
        /// Async version of Dispose: it awaits the streamer's shutdown before unhooking its events,
        /// and it leaves RestServerUrl unchanged.
        /// </summary>
        public virtual async Task DisposeAsync()
        {
            if (_restStreamer != null)
            {
                await _restStreamer.DisposeAsync();

                RemoveReferenceFromStreamer();
            }

            _restStreamer = null;
        }

        public virtual IRestTransaction CreateTransaction()
        {
            return new RestTransaction(this);
        }

        public static String NormalizeValue(string input)
        {
            // Null or empty input becomes "Unknown"; otherwise the disallowed characters are
            // removed, so "a/b c" becomes "ab c".
            return string.IsNullOrEmpty(input) ? "Unknown" : NormalizeRegex.Replace(input, string.Empty);
        }

        public virtual void SetupConnection(string url, string username, string password)
        {
            RestServerUrl = url;
            // Builds a Basic header from the credentials, and setting it through the property also
            // updates the streamer.
            AuthorizationHeader = BuildBasicAuthorizationHeader(username, password);
        }

        public virtual void SetupConnection(string url, string authorizationToken)
        {
            RestServerUrl = url;
            // The token is used as the Authorization header exactly as given, so it must already
            // include its scheme, for example from BuildTokenAuthorizationHeader.
            AuthorizationHeader = authorizationToken;
        }

        #region [HTTP Request/Response]

        /// <summary>
        /// Shorter overload that has no request-modifying delegate.
        /// </summary>
        public virtual Task<IRestResponse> ExecuteRequestAsync(string uri, string verb = "GET", string body = null, CancellationToken? cancelToken = null)
        {
            return ExecuteRequestAsync(uri, verb, body, null, cancelToken);
        }

        public virtual Task<IRestResponse> GetStreamedJsonAsync(string uri, string verb, string body, Func<JObject, Task> callback, CancellationToken? cancelToken = null)
        {
            return GetStreamedJsonAsync(uri, verb, body, null, callback, cancelToken);
        }

        /// <summary>
        /// Executes a web request to the Config API
        /// </summary>
        /// <param name="uri">The URL</param>
        /// <param name="body">The body of the request</param>
        /// <param name="modifyRequest">Delegate called before the request is made. Used to modify headers on the request</param>
        /// <returns></returns>
        public virtual async Task<IRestResponse> ExecuteRequestAsync(string uri, string verb, string body, Action<HttpWebRequest> modifyRequest, CancellationToken? cancelToken = null)
        {
            // A POST with no body is sent with an empty JSON object, so the server still gets a
            // JSON payload.
            if (verb.ToUpper() == "POST" && string.IsNullOrEmpty(body))
            {
                body = "{}";
            }

            DateTime start = DateTime.UtcNow;
            // HTTP error statuses come back as a response, not an exception, because
            // ExecuteWebRequestAsync returns the response attached to a WebException. Only
            // transport failures and errors that are thrown again reach the caller as exceptions.
            WebResponse webResponse = await ExecuteWebRequestWithRetryAsync(uri, verb, body, modifyRequest, cancelToken).ConfigureAwait(false);

            // The response is wrapped while it is still open and disposed right afterwards, so the
            // wrapper has to read what it needs during construction.
            var result = new RestResponse(webResponse);
            webResponse.Dispose();
            DateTime end = DateTime.UtcNow;

            // The statistics use the wrapper's content length and the wall-clock time around the
            // whole call, including retries and retry delays.
            Stats.AddReceivedByte(result.ContentLength);
            Stats.AddHttpMethod(uri, verb, body, result.ContentLength, start, end);

            // A logon result of InvalidCredentials raises UnauthorizedAccess, but the response is
            // still returned to the caller.
            if (result.LogonResult == "InvalidCredentials")
            {
                UnauthorizedAccess?.Invoke(this, EventArgs.Empty);
            }

            return result;
        }

        /// <summary>
        /// Sends a call to a bulk streaming endpoint on the Directory API and reads JObjects from the response one by one.
        /// </summary>
        /// <param name="uri">The URL</param>
        /// <param name="body">The body of the request</param>
        /// <param name="callback">Delegate called for every JObject read from the connection</param>
        /// <returns></returns>
        public virtual async Task<IRestResponse> GetStreamedJsonAsync(string uri, string verb, string body, Action<HttpWebRequest> modifyRequest, Func<JObject, Task> callback, CancellationToken? cancelToken = null)
        {
            DateTime start = DateTime.UtcNow;
            // The content type is set after the caller's delegate runs, so it replaces any content
            // type set there. BuildRequestAsync can still set its own when it writes a POST or PUT
            // body.
            WebResponse webResponse = await ExecuteWebRequestWithRetryAsync(uri, verb, body, x =>
            {
                modifyRequest?.Invoke(x);
                x.ContentType = "application/octet-stream";
            }, cancelToken).ConfigureAwait(false);

            // Total character count of the parsed objects, used as the received size in this
            // call's statistics.
            long received = 0;
            using (Stream stream = webResponse.GetResponseStream())
            {

                using (StreamReader sr = new StreamReader(stream))
                {
                    // The outer loop starts a new JSON reader whenever the inner one stops while
                    // unread text is left.
                    while (!sr.EndOfStream)
                    {
                        var serializer = new Newtonsoft.Json.JsonSerializer();
                        // SupportMultipleContent lets one reader walk through JSON values placed
                        // back to back, such as {"a":1}{"a":2}, and return each one in turn.
                        var jReader = new Newtonsoft.Json.JsonTextReader(sr) { SupportMultipleContent = true };
                        while (jReader.Read())
                        {
                            var obj = serializer.Deserialize<JObject>(jReader);
                            if (callback != null)
                            {
                                // The callback is awaited before the next object is read, so a
                                // slow callback slows down the reading of the stream.
                                await callback(obj).ConfigureAwait(false);
                            }

                            if (obj != null)
                            {
                                // Counts the characters of the object serialized again, not the
                                // bytes on the wire. JObject.ToString indents its output, so the
                                // count includes formatting whitespace.
                                received += obj.ToString().Length;
                                Stats.AddReceivedByte(obj.ToString().Length);
                            }
                        }
                    }
                }
            }

            DateTime end = DateTime.UtcNow;

            // Recorded after the stream has been read to the end, so the duration includes every
            // callback.
            Stats.AddHttpMethod(uri, verb, body, received, start, end);

            // The wrapper is created only after the response stream has been fully read and
            // closed.
            var result = new RestResponse(webResponse);
            webResponse.Dispose();
            return result;
        }

        /// <summary>
        /// Polls the test path until the server answers OK, rejects the credentials, or the call
        /// times out or is canceled. Any other status or error is tried again every
        /// WaitForRestDelay milliseconds until the token is canceled.
        /// </summary>
        public virtual async Task<IRestResponse> WaitForRestReadyAsync(CancellationToken cancelToken)
        {
            while (true)
            {
                // Cancellation is checked only here and through the request itself, because the
                // delays between probes ignore the token.
                if (cancelToken.IsCancellationRequested)
                {
                    return new RestResponse(HttpStatusCode.RequestTimeout, true);
                }

                try
                {
                    var response = await ExecuteRequestAsync(_restConnectionTestUrl, "GET", null, cancelToken).ConfigureAwait(false);

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            // Returns a new OK response instead of the probe's own response.
                            return new RestResponse(HttpStatusCode.OK, error: false);
                        // A 401 or 403 is returned unchanged, because waiting would not change an
                        // authorization failure.
                        case HttpStatusCode.Unauthorized:
                        case HttpStatusCode.Forbidden:
                            return response;
                        default:
                            await Task.Delay(WaitForRestDelay).ConfigureAwait(false);
                            continue;
                    }

                }
                catch (RestResponseException ex)
                {
                    // A timeout or a cancellation ends the wait with RequestTimeout, while other
                    // REST failures are tried again.
                    if (ex.Response.WebExceptionStatus == WebExceptionStatus.Timeout || ex.Response.WebExceptionStatus == WebExceptionStatus.RequestCanceled)
                    {
                        return new RestResponse(HttpStatusCode.RequestTimeout, true);
                    }
                    await Task.Delay(WaitForRestDelay).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    await Task.Delay(WaitForRestDelay).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Encodes "username:password" as UTF-8 and then Base64, behind the Basic scheme. A null
        /// password counts as empty: "a" and "b" give "Basic YTpi", and "a" with null gives "Basic
        /// YTo=".
        /// </summary>
        public static string BuildBasicAuthorizationHeader(string username, string password)
        {
            password = password ?? "";
            byte[] bytes = Encoding.UTF8.GetBytes(username + ":" + password);
            string encodedValue = Convert.ToBase64String(bytes);
            return "Basic " + encodedValue;
        }

        public static string BuildTokenAuthorizationHeader(string token)
        {
            // Puts the Token scheme in front of the token, giving a value that suits
            // SetupConnection(url, token).
            return "Token " + token;
        }

        public void AddAdditionalHeader(string headerKey, string headerValue, bool normalize = true)
        {
            // Normalization is on by default, and values that must keep every character pass
            // false. An existing key is overwritten, so the last value wins.
            var value = normalize ? NormalizeValue(headerValue) : headerValue;
            if (_additionalHeaders.ContainsKey(headerKey))
            {
                _additionalHeaders[headerKey] = new KeyValuePair<string, string>(headerKey, value);
            }
            else
            {
                _additionalHeaders.Add(headerKey, new KeyValuePair<string, string>(headerKey, value));
            }
        }
        #endregion

        #region Impersonate a user
        /// <summary>
        /// Sets the two impersonation headers without normalization, so their values reach the
        /// server unchanged. They are sent on each later request this connection builds.
        /// </summary>
        public void SetImpersonatedApp(string serviceCredential, Guid app)
        {
            AddAdditionalHeader("ImpersonateServiceCredential", serviceCredential, false);
            AddAdditionalHeader("ImpersonateApp", app.ToString(), false);
        }
        #endregion Impersonate a user

        /// <summary>
        /// Retries only WebExceptions whose status counts as connection-related, waiting RetryDelay
        /// before each new attempt. Other WebExceptions are converted and thrown at once, and other
        /// exception types pass through unchanged. With RetryCount 2 the attempts run at retryCount
        /// 0, 1 and 2, three in all. A delay also follows the third failure, and then the last
        /// exception is thrown as a RestResponseException.
        /// </summary>
        public virtual async Task<WebResponse> ExecuteWebRequestWithRetryAsync(string uri, string method, object body, Action<HttpWebRequest> modifyRequest = null, CancellationToken? cancelToken = null)
        {
            int retryCount = 0;

            WebException lastException;
            do
            {
                try
                {
                    // HTTP error statuses return here as responses, so they are never retried.
                    return await ExecuteWebRequestAsync(uri, method, body, modifyRequest, cancelToken).ConfigureAwait(false);
                }
                catch (WebException ex)
                {
                    lastException = ex;

                    if (ex.Status.IsConnectionRelated())
                    {
                        retryCount++;

                        // Wait before trying again
                        await Task.Delay(RetryDelay).ConfigureAwait(false);
                    }
                    else
                    {
                        throw ex.ToRestResponseException();
                    }
                }

            } while (retryCount <= RetryCount);

            throw lastException.ToRestResponseException();
        }

        /// <summary>
        /// Builds a request ready to send, with its URL, headers, connection settings and, for POST
        /// and PUT, a body written to the request stream.
        /// </summary>
        public async Task<HttpWebRequest> BuildRequestAsync(string uri, string method, object body, Action<HttpWebRequest> modifyRequest = null)
        {

            HttpWebRequest httpWebRequest;
            // For example, a GET of "entity?q=..." longer than 2000 characters is sent as a POST
            // to "entity" with X-HTTP-Method-Override: GET and the body {"query":"q=..."}, which
            // keeps the URL short.
            if (method.ToUpper() == "GET" && uri.Length > MaxUriLength)
            {
                var splittedOp = uri.Split('?');
                // The path before the '?' goes into the URL, and the part after it goes into the
                // body.
                httpWebRequest = (HttpWebRequest)WebRequest.Create(AppendToURL(RestServerUrl, splittedOp[0]));
                httpWebRequest.Method = "POST";
                httpWebRequest.Headers["X-HTTP-Method-Override"] = "GET";
                var newBody = new JObject();
                newBody.Add("query", splittedOp[1]);
                body = newBody.ToString();
            }
            else
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(AppendToURL(RestServerUrl, uri));
                httpWebRequest.Method = method.ToUpper();
            }

            // The built-in headers are set first, so additional headers and then modifyRequest can
            // override them.
            httpWebRequest.Headers["Authorization"] = AuthorizationHeader;
            httpWebRequest.Headers["Accept-Encoding"] = "deflate, gzip";
            httpWebRequest.ServerCertificateValidationCallback = OnServerCertificateValidationCallback;

            // These settings apply to the ServicePoint that all requests to the same host share,
            // not only to this request: Nagle off, no Expect: 100-continue, TCP keep-alive off and
            // up to 1000 connections.
            httpWebRequest.ServicePoint.UseNagleAlgorithm = false;
            httpWebRequest.ServicePoint.Expect100Continue = false;
            httpWebRequest.ServicePoint.SetTcpKeepAlive(false, 0, 0);
            httpWebRequest.ServicePoint.ConnectionLimit = 1000;

            if (AllowImpersonate)
            {
                httpWebRequest.Headers["AllowImpersonate"] = "Impersonate";
            }

            foreach (var header in _additionalHeaders.Values)
            {
                httpWebRequest.Headers[header.Key] = header.Value;
            }
            
            httpWebRequest.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            httpWebRequest.Timeout = RestCallFallbackTimeout;

            // Runs after all the defaults, so the caller decides the final headers and settings,
            // except for the content type set when a body is written below.
            modifyRequest?.Invoke(httpWebRequest);

            if (body != null)
            {
                // Bodies are written only for POST and PUT, and for other methods the body is
                // ignored. The GET-override branch above switched the method to POST, so its query
                // body is written.
                if (httpWebRequest.Method == "POST" || httpWebRequest.Method == "PUT")
                {
                    using (Stream bodyStream = await httpWebRequest.GetRequestStreamAsync().ConfigureAwait(false))
                    {
                        // A string is written as text through a StreamWriter with content type
                        // text/json, and a byte array is written raw as application/octet-stream.
                        // Bodies of other types are not written.
                        if (body is string)
                        {
                            var data = body as string;
                            if (data != null)
                            {
                                httpWebRequest.ContentType = "text/json";
                                using (StreamWriter writer = new StreamWriter(bodyStream))
                                {
                                    await writer.WriteAsync(data).ConfigureAwait(false);
                                }

                                // Counts characters, not encoded bytes.
                                Stats.AddSendByte(data.Length);
                            }
                        }
                        else if (body is byte[])
                        {
                            var data = body as byte[];
                            httpWebRequest.ContentType = "application/octet-stream";
                            await bodyStream.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
                            Stats.AddSendByte(data.Length);
                        }
                    }
                }
            }

            // Every built request also counts its full URI length as sent data, so each retry
            // attempt is counted again.
            Stats.AddSendByte(httpWebRequest.RequestUri.ToString().Length);
            return httpWebRequest;
        }

        /// <summary>
        /// Empty hook that derived classes can override.
        /// </summary>
        public virtual void ConfigureStreamer()
        {
        }

        public virtual Task OnConnectionTask()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The streamer's lifecycle calls and the operations below are passed unchanged to the
        /// current streamer, and its task is returned as it is.
        /// </summary>
        public virtual Task<IRestResponse> StartStreamerAsync(CancellationToken cancelToken)
        {
            return _restStreamer.StartStreamerAsync(cancelToken);
        }

        public virtual Task StopStreamerAsync()
        {
            return _restStreamer.StopStreamerAsync();
        }

        #region [Operation]

        public void ClearCurrentFilter() => _restStreamer.ClearCurrentFilter();

        public virtual Task<Guid> SetStreamerFilterAsync(EventFilter filter)
        {
            return _restStreamer.SetStreamerFilterAsync(filter);
        }

        public virtual Task<Guid> AddToStreamerFilterAsync(EventFilter filter)
        {
            return _restStreamer.AddToStreamerFilterAsync(filter);
        }

        public virtual Task RemoveFromStreamerFilterAsync(IEnumerable<Guid> filterIds)
        {
            return _restStreamer.RemoveFromStreamerFilterAsync(filterIds);
        }

        public virtual Task SendRequestResponseAsync(Guid id, string response)
        {
            return _restStreamer.SendRequestResponseAsync(id, response);
        }

        public virtual Task IncreaseDelayRequestResponseAsync(Guid id, int timeout)
        {
            return _restStreamer.IncreaseDelayRequestResponseAsync(id, timeout);
        }

        public virtual Task SetReportFilterAsync(List<Guid> customReportIds)
        {
            return _restStreamer.SetReportFilterAsync(customReportIds);
        }

        public virtual Task SendQueryResultAsync(JObject result)
        {
            return _restStreamer.SendQueryResultAsync(result);
        }

        public virtual Task SendQueryCompletedAsync(JObject result)
        {
            return _restStreamer.SendQueryCompletedAsync(result);
        }

        public virtual Task AddConsoleDebugCommand(string group, string method, string param1 = "", string param2 = "", string param3 = "")
        {
            return _restStreamer.AddConsoleDebugCommand(group, method, param1, param2, param3);
        }

        public Task<Guid> GetApplicationId()
        {
            return _restStreamer.GetApplicationId();
        }

        /// <summary>
        /// Invokes a method on the application streaming endpoint
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual Task<T> StreamerInvokeAsync<T>(string method, params object[] args)
        {
            return _restStreamer.StreamerInvokeAsync<T>(method, args);
        }


        /// <summary>
        /// Invokes a method on the application streaming endpoint
        /// </summary>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual Task StreamerInvokeAsync(string method, params object[] args)
        {
            return _restStreamer.StreamerInvokeAsync(method, args);
        }

        /// <summary>
        /// Invokes a method on the application streaming endpoint without getting an exception if the hub is in an invalid state
        /// </summary>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual Task UnsafeSignalRInvokeAsync(string method, params object[] args)
        {
            // Calls the streamer's unsafe invoke whatever the streamer type, despite the SignalR
            // in the name.
            return _restStreamer.UnsafeStreamerInvokeAsync(method, args);
        }

        public virtual Task<bool> ScheduleReconnectionAsync()
        {
            return _restStreamer.ScheduleReconnectionAsync();
        }

        #endregion Operation

        #region [Events handling]
        /// <summary>
        /// Relay handlers: each one raises a streamer event again with the same arguments through
        /// this connection's event, and does nothing when the event has no subscribers.
        /// </summary>
        private void Streamer_ConsoleCommandRequestReceived(Guid arg1, string arg2, string arg3, string arg4, string arg5, string arg6)
        {
            ConsoleCommandRequestReceived?.Invoke(arg1, arg2, arg3, arg4, arg5, arg6);
        }

        private void Streamer_RequestReceived(Guid arg1, JObject arg2, Guid arg3, Guid arg4)
        {
            RequestReceived?.Invoke(arg1, arg2, arg3, arg4);
        }

        private void Streamer_QueryReceived(JObject obj)
        {
            QueryReceived?.Invoke(obj);
        }

        private void Streamer_EventReceived(JObject obj)
        {
            EventReceived?.Invoke(obj);
        }

        private void Streamer_EntityAdded(Guid arg1, string arg2)
        {
            EntityAdded?.Invoke(arg1, arg2);
        }

        private void Streamer_EntityRemoved(Guid arg1, string arg2)
        {
            EntityRemoved?.Invoke(arg1, arg2);
        }

        private void Streamer_EntityInvalidated(Guid arg1, string arg2, uint arg3)
        {
            EntityInvalidated?.Invoke(arg1, arg2, arg3);
        }

        /// <summary>
        /// Streamer state changes are raised as SignalRStateChanged, whatever the streamer type.
        /// </summary>
        private void Streamer_StreamerStateChanged(StreamerBase.ConnectionState state)
        {
            SignalRStateChanged?.Invoke(state);
        }

        /// <summary>
        /// Decides whether TLS is accepted for every request built here. When a custom callback is
        /// set, it gets the server URL and the certificate data and makes the final decision, and a
        /// null certificate is rejected. Without a callback, only certificates with no policy
        /// errors pass, and any exception during validation rejects the certificate.
        /// </summary>
        private bool OnServerCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var result = false;
            try
            {
                if (CertificateValidationCallback != null)
                {
                    if (certificate != null)
                    {
                        // The callback data needs an X509Certificate2, so a plain certificate is
                        // wrapped in one.
                        var cert = certificate as System.Security.Cryptography.X509Certificates.X509Certificate2 ?? new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate);
                        result = CertificateValidationCallback(RestServerUrl, new CertificateValidationData(cert, chain, sslPolicyErrors));
                    }
                }
                else
                {
                    result = sslPolicyErrors == SslPolicyErrors.None;
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }
        #endregion Events handling  

        private string AppendToURL(string baseURL, params string[] segments)
        {
            return string.Join("/",
                new[] { baseURL.TrimEnd('/') }
                .Concat(segments.Select(s => s.Trim('/')))
                .ToArray());
        }

        /// <summary>
        /// Sends one request and returns its response, including error statuses. A WebException
        /// that carries an HTTP response gives back that response, while failures without one are
        /// thrown again for the retry logic to handle.
        /// </summary>
        private async Task<HttpWebResponse> ExecuteWebRequestAsync(string uri, string method, object body, Action<HttpWebRequest> modifyRequest = null, CancellationToken? cancelToken = null)
        {
            try
            {
                var httpWebRequest = await BuildRequestAsync(uri, method, body, modifyRequest).ConfigureAwait(false);

                // RequestExecuted fires after the request is built but before it is sent, once for
                // each retry attempt.
                if (RequestExecuted != null)
                {                    
                    var callstack = string.Empty;
                    if (GenerateCallStackInfo)
                    {
                        callstack = Environment.StackTrace;
                    }

                    RequestExecuted(httpWebRequest, callstack);
                }

                // The token overload lets a cancellation stop the pending response.
                if (cancelToken != null)
                {
                    return await httpWebRequest.GetResponseAsync(cancelToken.Value).ConfigureAwait(false);
                }

                var response = await httpWebRequest.GetResponseAsync().ConfigureAwait(false);

                return (HttpWebResponse)response;
            }
            catch (WebException ex)
            {
                var httpRestResponse = ex.Response as HttpWebResponse;
                if (httpRestResponse != null)
                    return httpRestResponse;

                throw;
            }
            catch (AggregateException ex)
            {
                // Unwraps an AggregateException whose inner WebException may carry an HTTP
                // response. An inner WebException without a response is thrown on its own so the
                // retry loop can judge its status, and any other inner exception rethrows the
                // aggregate.
                Exception inner = ex.InnerException;
                WebException webEx = inner as WebException;
                if (webEx != null)
                {
                    HttpWebResponse httpWebResponse = webEx.Response as HttpWebResponse;
                    if (httpWebResponse != null)
                        return httpWebResponse;

                    throw inner;
                }

                throw;
            }
        }

    }
}
