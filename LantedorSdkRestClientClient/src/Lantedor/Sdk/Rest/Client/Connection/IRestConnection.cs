namespace Lantedor.Sdk.Rest.Client.Connection
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Connection.Streamers;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Manages the connection between the client and the server's API and provides ways to make request.
    /// </summary>
    public interface IRestConnection
    {
        /// <summary>
        /// Event raised when a console request has been received.
        /// First param = Source GUID of the sender.
        /// Second param = Group name was requested.
        /// Third param = Method requested.
        /// Fourth to Sixth params = Additional params.
        /// </summary>
        event Action<Guid, string, string, string, string, string> ConsoleCommandRequestReceived;

        /// <summary>
        /// Event raised when an entity is added to the server.
        /// First EntityType (Guid) of the sender.
        /// Second (string) identifies the entity involved.
        /// </summary>
        event Action<Guid, string> EntityAdded;

        /// <summary>
        /// Event raised when information about an entity has been changed by a CASA plugin.
        /// First EntityType (Guid) of the sender.
        /// Second EntityName (string) name of the entity to update.
        /// Third Delay (int). The delay between the request and this event.
        /// </summary>
        event Action<Guid, string, uint> EntityInvalidated;

        /// <summary>
        /// Event raised when an entity is removed from the server.
        /// First EntityType (Guid) of the sender.
        /// Second (string) identifies the entity involved.
        /// </summary>
        event Action<Guid, string> EntityRemoved;

        /// <summary>
        /// Event raised when an asynchronous event is received from the server.
        /// </summary>
        event Action<JObject> EventReceived;

        /// <summary>
        /// Event raised when a web request is sent to the server.
        /// </summary>
        event Action<HttpWebRequest, string> RequestExecuted;

        /// <summary>
        /// Event raised when an asynchronous query is received from the server.
        /// </summary>
        event Action<JObject> QueryReceived;

        /// <summary>
        /// Event raised when a request is received from the server.
        /// </summary>
        event Action<Guid, JObject, Guid, Guid> RequestReceived;

        /// <summary>
        /// Event raised when the signalR connection state changes.
        /// </summary>
        event Action<StreamerBase.ConnectionState> SignalRStateChanged;

        /// <summary>
        /// Event raised when an unauthorized access error is encountered (HTTP Code 401).
        /// </summary>
        event EventHandler UnauthorizedAccess;

        /// <summary>
        /// Gets the additional headers sent on every request.
        /// </summary>
        ReadOnlyDictionary<string, KeyValuePair<string, string>> AdditionalHeaders { get; }

        /// <summary>
        /// Gets or sets the application name that appears in Security Center.
        /// </summary>
        string AppName { get; set; }

        /// <summary>
        /// Gets or sets the authorization header.
        /// </summary>
        string AuthorizationHeader { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether two-way requests are allowed.
        /// </summary>
        /// <remarks>
        /// Cannot be changed while listening.
        /// </remarks>
        bool AllowImpersonate { get; set; }

        /// <summary>
        /// Callback used to communicate certificate validation status.
        /// </summary>
        /// <remarks>
        /// First param : Url for which our validation request is being sent.
        /// Second param : A data structure containing misc certificate validation relevant information.
        /// </remarks>
        Func<string, CertificateValidationData, bool> CertificateValidationCallback { get; set; }

        /// <summary>
        /// Gets the current event filter of the server. This filter will according to the user who is making the request.
        /// </summary>
        EventFilter CurrentEventFilter { get; }

        /// <summary>
        /// Gets or sets the hub name of the SignalR connection.
        /// </summary>
        string EntitiesStreamHubName { get; set; }

        /// <summary>
        /// Gets the server URI.
        /// </summary>
        string RestServerUrl { get; }

        /// <summary>
        /// Gets the number of requests made to the server.
        /// </summary>
        ConnectionStats ConnectionStats { get; }

        /// <summary>
        /// Gets or sets the number of times a request should be retried.
        /// </summary>
        uint RetryCount { get; set; }

        /// <summary>
        /// Gets or sets the amount of time to wait before starting to reconnect to the Streamer.
        /// </summary>
        TimeSpan RetryDelay { get; set; }

        /// <summary>
        /// Gets the number of requests made to the server.
        /// </summary>
        ConnectionStats Stats { get; }

        /// <summary>
        /// Gets the streamer.
        /// </summary>
        StreamerBase Streamer { get; }

        /// <summary>
        /// Gets the SignalR connection id.
        /// </summary>
        string StreamerConnectionId { get; }

        /// <summary>
        /// Gets the SignalR connection state.
        /// </summary>
        StreamerBase.ConnectionState StreamerConnectionState { get; }

        /// <summary>
        /// Indicates if the streamer is running.
        /// </summary>
        bool StreamerStarted { get; }

        /// <summary>
        /// Gets a value indicating whether to optimize write transactions.
        /// This allows to do multiple operations at once and can include sending
        /// back data in synchronized events.
        /// </summary>
        bool OptimizeTransactions { get; }

        /// <summary>
        /// Gets or sets a valid indicating whether to generate a call stack with every request made by the client.
        /// </summary>
        bool GenerateCallStackInfo { get; set; }

        /// <summary>
        /// Adds an additional header to be send on every request.
        /// </summary>
        /// <param name="headerKey">The key of the header to add.</param>
        /// <param name="headerValue">The value of the header to add.</param>
        /// <param name="normalize">Indicates if the header should be normalized.</param>
        void AddAdditionalHeader(string headerKey, string headerValue, bool normalize = true);

        /// <summary>
        /// Allows you to execute console commands directly via the API protocol. 
        /// These are the same commands as ones available from the Security Center console.
        /// </summary>
        /// <param name="group">The group of commands to execute.</param>
        /// <param name="method">The actual DebugCommand to execute.</param>
        /// <param name="param1">An optional first parameter for the DebugCommand.</param>
        /// <param name="param2">An optional second parameter for the DebugCommand.</param>
        /// <param name="param3">An optional third parameter for the DebugCommand.</param>
        Task AddConsoleDebugCommand(string group, string method, string param1 = "", string param2 = "", string param3 = "");

        /// <summary>
        /// Adds a filter for events to receive through the Streamer.
        /// </summary>
        /// <param name="filter">Filter for events to receive in Streamer connection.</param>
        /// <returns>The key associated to the additional filter.</returns>
        Task<Guid> AddToStreamerFilterAsync(EventFilter filter);

        /// <summary>
        /// Builds a specific web request.
        /// </summary>
        /// <param name="uri">The Uri of the request.</param>
        /// <param name="method">The http method of the request.</param>
        /// <param name="body">The object to serialize into a json string in the request.</param>
        /// <param name="modifyRequest">Optional action to allow caller to modify the request before execution.</param>
        /// <returns>The web request.</returns>
        Task<HttpWebRequest> BuildRequestAsync(string uri, string method, object body, Action<HttpWebRequest> modifyRequest = null);

        /// <summary>
        /// Builds the streamer.
        /// </summary>
        /// <param name="streamerType">Type of the streamer.</param>
        void BuildStreamer(RestConnection.StreamerType streamerType = RestConnection.StreamerType.SignalR);

        /// <summary>
        /// Clears the current filter.
        /// </summary>
        void ClearCurrentFilter();

        /// <summary>
        /// Configures the streamer.
        /// </summary>
        void ConfigureStreamer();

        /// <summary>
        /// Create a transaction to stack several requests.
        /// </summary>
        /// <returns>A new transaction.</returns>
        IRestTransaction CreateTransaction();

        /// <summary>
        /// Free all the resources used by the connection.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Async version of the Dispose() method.
        /// </summary>
        /// <returns>Awaitable task to complete shutdown of internals.</returns>
        Task DisposeAsync();

        /// <summary>
        /// Executes a REST request.
        /// </summary>
        /// <param name="uri">The URI of the request to make.</param>
        /// <param name="verb">The HTTP method verb.</param>
        /// <param name="body">The body of the request.</param>
        /// <param name="cancelToken">The optional cancellation token for the request.</param>
        /// <returns>A string containing the result of the request. Its format is dependent on the connection's parameters.
        /// If the request returned a 204 response code, the content will be null.</returns>
        Task<IRestResponse> ExecuteRequestAsync(string uri, string verb = "GET", string body = null, CancellationToken? cancelToken = null);

        /// <summary>
        /// Executed a REST request.
        /// </summary>
        /// <param name="uri">The URI of the request to make.</param>
        /// <param name="verb">The HTTP method verb.</param>
        /// <param name="body">The body of the request.</param>
        /// <param name="modifyRequest">Action to allow caller to modify the request before execution.</param>
        /// <param name="cancelToken">The optional cancellation token for the request.</param>
        /// <returns>A string containing the result of the request. Its format is dependent on the connection's parameters.
        /// If the request returned a 204 response code, the content will be null.</returns>
        Task<IRestResponse> ExecuteRequestAsync(string uri, string verb, string body, Action<HttpWebRequest> modifyRequest, CancellationToken? cancelToken = null);

        /// <summary>
        /// Executes a web request with automatic retry (up to "RetryCount" using this.RetryDelay between attempts).
        /// </summary>
        /// <param name="uri">The url of the web service endpoint to connect to.</param>
        /// <param name="method">The method of HTTP request to perform.</param>
        /// <param name="body">The body of the general http request being performed.</param>
        /// <param name="modifyRequest">Action to allow caller to modify the request before execution.</param>
        /// <param name="cancelToken">The optional cancellation token for the request.</param>
        /// <returns>The response from the service.</returns>
        Task<WebResponse> ExecuteWebRequestWithRetryAsync(string uri, string method, object body, Action<HttpWebRequest> modifyRequest = null, CancellationToken? cancelToken = null);

        /// <summary>
        /// Gets the GUID of the application being used by the SDK.
        /// </summary>
        /// <returns>The GUID of the application.</returns>
        Task<Guid> GetApplicationId();

        /// <summary>
        /// Executes a REST request that can return a chunked, but not JSON array response.
        /// </summary>
        /// <param name="uri">The URI of the request to make.</param>
        /// <param name="verb">The HTTP method verb.</param>
        /// <param name="body">The body of the request.</param>
        /// <param name="modifyRequest">Action to allow caller to modify the request before execution.</param>
        /// <param name="callback">Callback used to handle the results.</param>
        /// <param name="cancelToken">The optional cancellation token for the request (Set this token to cancel a pending save operation).</param>
        Task<IRestResponse> GetStreamedJsonAsync(string uri, string verb, string body, Action<HttpWebRequest> modifyRequest, Func<JObject, Task> callback, CancellationToken? cancelToken = null);

        /// <summary>
        /// Executes a REST request that can return a chunked,but not JSON array response.
        /// </summary>
        /// <param name="uri">The URI of the request (e.g.  /sv/unitevents).</param>
        /// <param name="verb">The HTTP method verb (GET).</param>
        /// <param name="body">The body of the request.</param>
        /// <param name="callback">Callback used to handle the results.</param>
        /// <param name="cancelToken">The optional cancellation token for the request (Set this token to cancel a pending save operation).</param>
        /// <returns>A string containing the result of the request. Its format is dependent on the connection's parameters. If the request returned a 204 response code, the content
        /// will be null.</returns>
        Task<IRestResponse> GetStreamedJsonAsync(string uri, string verb, string body, Func<JObject, Task> callback, CancellationToken? cancelToken = null);

        /// <summary>
        /// Informs the server not to timeout a request for a particular amount of time.
        /// Useful when returning more complex response (e.g.: Extended warehouse reports).
        /// </summary>
        /// <param name="id">Internal Id of the http request object.</param>
        /// <param name="timeout">Amount of time (in milliseconds) to delay the timeout of the request.</param>
        Task IncreaseDelayRequestResponseAsync(Guid id, int timeout);

        /// <summary>
        /// Callback to be executed when we connect to the REST server.
        /// </summary>
        Task OnConnectionTask();

        /// <summary>
        /// Removes an additional request from a specific streamer filter.
        /// </summary>
        /// <param name="filterIds">The filters (or filter) to remove.</param>
        Task RemoveFromStreamerFilterAsync(IEnumerable<Guid> filterIds);

        /// <summary>
        /// Schedules a reconnection.
        /// </summary>
        /// <returns>True if a reconnection was schedule, False otherwise.</returns>
        Task<bool> ScheduleReconnectionAsync();

        /// <summary>
        /// Sends the result of a previously received query.
        /// </summary>
        /// <param name="result">Query resulting object.</param>
        Task SendQueryCompletedAsync(JObject result);

        /// <summary>
        /// Sends the result of a REST request response.
        /// </summary>
        /// <param name="result">Response parsed from JSON into an object.</param>
        Task SendQueryResultAsync(JObject result);

        /// <summary>
        /// Sends the result of a REST request response.
        /// </summary>
        /// <param name="id">Internal Id of the http request object.</param>
        /// <param name="response">Response in JSON string format.</param>
        Task SendRequestResponseAsync(Guid id, string response);

        /// <summary>
        /// Setups the connection to connect to an application identified by the given parameters.
        /// </summary>
        /// <param name="serviceCredential">The impersonation credential of the NT account to which the dashboard service is running under.</param>
        /// <param name="app">The GUID of the application.</param>
        void SetImpersonatedApp(string serviceCredential, Guid app);

        /// <summary>
        /// Defines a filter to restrict the reception of <see cref="ReportInstanceResults"/> to specific <see cref="ICustomReport"/>.
        /// </summary>
        /// <param name="customReportIds">A list of GUID corresponding to custom reports to listen to).</param>
        Task SetReportFilterAsync(List<Guid> customReportIds);

        /// <summary>
        /// Sets a filter for events to receive through the Streamer.
        /// </summary>
        /// <param name="filter">Filter for events to receive in Streamer connection.</param>
        /// <returns>The key associated to the filter.</returns>
        Task<Guid> SetStreamerFilterAsync(EventFilter filter);

        /// <summary>
        /// Setups the connection to connect to an application identified by the given authorization token.
        /// </summary>
        /// <param name="url">The url of the server to connect to.</param>
        /// <param name="authorizationToken">The authorization token received from the oauth2 flow.</param>
        void SetupConnection(string url, string authorizationToken);

        /// <summary>
        /// Setups the connection to connect to an application identified by the given parameters.
        /// </summary>
        /// <param name="url">The url of the server to connect to.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        void SetupConnection(string url, string username, string password);

        /// <summary>
        /// Starts the streamer.
        /// </summary>
        /// <returns>The task.</returns>
        Task<IRestResponse> StartStreamerAsync(CancellationToken cancelToken);

        /// <summary>
        /// Stops the current streamer.
        /// </summary>
        Task StopStreamerAsync();

        /// <summary>
        /// Calls a method on the streamer to request the server to return specific information.
        /// </summary>
        /// <param name="method">Method being called on the server.</param>
        /// <param name="args">Optional arguments.</param>
        Task StreamerInvokeAsync(string method, params object[] args);

        /// <summary>
        /// Calls a method on the streamer to request the server to return specific information.
        /// </summary>
        /// <param name="method">Method being called on the server.</param>
        /// <param name="args">Optional arguments.</param>
        /// <typeparam name="T">Proper model to help return data.</typeparam>
        /// <returns>Specific server information to help deserialize the response.</returns>
        Task<T> StreamerInvokeAsync<T>(string method, params object[] args);

        /// <summary>
        /// Sends information to the server without waiting for a response.
        /// ** WARNING ** // FIRE & FORGET
        /// ** WARNING ** // <see cref="IRestConnection.StreamerInvokeAsync"/> should be used instead.
        /// </summary>
        /// <param name="method">Method being called on the server.</param>
        /// <param name="args">Optional arguments.</param>
        Task UnsafeSignalRInvokeAsync(string method, params object[] args);

        /// <summary>
        /// Waits until the REST server is able to respond to requests.
        /// </summary>
        /// <param name="cancelToken">The optional cancellation token for the request.</param>
        /// <returns>The rest response.</returns>
        Task<IRestResponse> WaitForRestReadyAsync(CancellationToken cancelToken);
    }
}
