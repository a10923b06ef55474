/*
 * Base for a transport that carries the server's notification stream. A derived class starts,
 * stops and reconnects the transport and calls the protected receive methods, which raise the
 * public events; the public call methods go the other way, each becoming a named call on the
 * transport. Event filters are kept locally in a lock-guarded dictionary under fresh ids, and
 * their merge is exposed as CurrentEventFilter, while the same filters are sent to the server. The
 * connection state changes only through OnStateChangedAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    /// <summary>
    /// The stream of notifications from the server (entities changed, events, queries, requests) and the calls made back to it.
    /// A streamer carries them over its own transport; this base raises what it receives and keeps the event filters.
    /// </summary>
    public abstract class StreamerBase : IDisposable
    {
        /// <summary>
        /// The states a transport reports through StreamerStateChanged; this class itself sets only
        /// Disconnected.
        /// </summary>
        public enum ConnectionState { Connecting, Connected, Reconnecting, Disconnected }

        protected const int MaxStreamerCallDelay = 60000;

        /// <summary>
        /// Its Stats are given the size of each event text received.
        /// </summary>
        protected readonly RestConnection _parent;
        protected bool _streamerStarted;
        protected CancellationTokenSource _startStreamerToken;
        /// <summary>
        /// Protected for derived classes; nothing in this class queues onto it.
        /// </summary>
        protected readonly TaskQueue _streamerTaskQueue = new TaskQueue();
        /// <summary>
        /// Maps filter ids to the filters asked for. Every access locks the dictionary.
        /// </summary>
        private readonly Dictionary<Guid, EventFilter> _filters = new Dictionary<Guid, EventFilter>();

        protected StreamerBase(RestConnection parent)
        {
            _parent = parent;
        }

        public event Action<ConnectionState> StreamerStateChanged;
        public event Action<Guid, string, uint> EntityInvalidated;
        public event Action<Guid, string> EntityRemoved;
        public event Action<Guid, string> EntityAdded;
        public event Action<JObject> EventReceived;
        public event Action<JObject> QueryReceived;
        public event Action<Guid, JObject, Guid, Guid> RequestReceived;
        public event Action<Guid, string, string, string, string, string> ConsoleCommandRequestReceived;

        public abstract string StreamerConnectionId { get; }

        public virtual string AuthorizationHeader { set { } }

        /// <summary>
        /// Kept for derived classes; this class reads neither RetryCount nor RetryDelay.
        /// </summary>
        public uint RetryCount { get; set; }

        public TimeSpan RetryDelay { get; set; }

        public bool StreamerStarted => _streamerStarted;

        public ConnectionState StreamerConnectionState { get; private set; } = ConnectionState.Disconnected;

        /// <summary>All the filters set, as one.</summary>
        public EventFilter CurrentEventFilter
        {
            get
            {
                // Merges into a new filter, so the stored filters are not changed. Add takes set
                // unions, so a type or id asked for by two filters appears once; with no filter
                // set, the lists are empty.
                var all = new EventFilter();
                lock (_filters)
                {
                    foreach (var filter in _filters.Values)
                        all.Add(filter);
                }
                return all;
            }
        }

        public abstract Task<IRestResponse> StartStreamerAsync(CancellationToken cancelToken);

        protected abstract Task StopStreamerInternalImplAsync();

        protected abstract Task<T> InvokeOnStreamerAsync<T>(string method, params object[] args);

        protected abstract Task InvokeOnStreamerAsync(string method, params object[] args);

        public async Task StopStreamerAsync()
        {
            // Cleared first, so StreamerStarted is false during the stop and DisposeAsync does not
            // stop again.
            _streamerStarted = false;
            await StopStreamerInternalImplAsync().ConfigureAwait(false);
            await OnStateChangedAsync(ConnectionState.Disconnected).ConfigureAwait(false);
        }

        /// <summary>Asks the server whether the session is logged on; the answer holds LoginResult (200 when it is) and FailedReason.</summary>
        protected Task<JObject> VerifyConnectionAsync()
        {
            return InvokeOnStreamerAsync<JObject>("VerifyConnection");
        }

        protected Task OnStateChangedAsync(ConnectionState state)
        {
            // Stored before the event, so handlers read the new state; the task is already
            // complete.
            StreamerConnectionState = state;
            StreamerStateChanged?.Invoke(state);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives false by default; a derived class may override it.
        /// </summary>
        public virtual Task<bool> ScheduleReconnectionAsync()
        {
            return Task.FromResult(false);
        }

        #region Filters and calls to the server

        public void ClearCurrentFilter()
        {
            lock (_filters)
                _filters.Clear();
        }

        /// <summary>Replaces every filter by this one.</summary>
        public async Task<Guid> SetStreamerFilterAsync(EventFilter filter)
        {
            // Local filters are dropped before the server call, and the new one is kept only after
            // the call succeeds; if the call throws, no filter is kept locally.
            ClearCurrentFilter();
            await InvokeOnStreamerAsync("SetFilter", filter.ToJson()).ConfigureAwait(false);
            return Keep(filter);
        }

        public async Task<Guid> AddToStreamerFilterAsync(EventFilter filter)
        {
            // The id is made first because the server receives it with the filter. It stays kept
            // locally even if the call then fails.
            Guid id = Keep(filter);
            await InvokeOnStreamerAsync("AddToFilter", id, filter.ToJson()).ConfigureAwait(false);
            return id;
        }

        public async Task RemoveFromStreamerFilterAsync(IEnumerable<Guid> filterIds)
        {
            // Enumerated once into a list, which is both removed locally and sent to the server.
            // Ids that are not kept are ignored by Remove.
            var ids = filterIds.ToList();
            lock (_filters)
            {
                foreach (var id in ids)
                    _filters.Remove(id);
            }
            await InvokeOnStreamerAsync("RemoveFromFilter", ids).ConfigureAwait(false);
        }

        private Guid Keep(EventFilter filter)
        {
            // Each filter gets a fresh id, so adding the same filter twice keeps two entries.
            var id = Guid.NewGuid();
            lock (_filters)
                _filters[id] = filter;
            return id;
        }

        public Task SendRequestResponseAsync(Guid id, string response) => InvokeOnStreamerAsync("SendRequestResponse", id, response);

        public Task IncreaseDelayRequestResponseAsync(Guid id, int timeout) => InvokeOnStreamerAsync("IncreaseDelayRequestResponse", id, timeout);

        public Task SetReportFilterAsync(List<Guid> customReportIds) => InvokeOnStreamerAsync("SetReportFilter", customReportIds);

        /// <summary>
        /// Results are sent as JSON text rather than as objects.
        /// </summary>
        public Task SendQueryResultAsync(JObject result) => InvokeOnStreamerAsync("SendQueryResult", result.ToString());

        public Task SendQueryCompletedAsync(JObject result) => InvokeOnStreamerAsync("SendQueryCompleted", result.ToString());

        public Task AddConsoleDebugCommand(string group, string method, string param1 = "", string param2 = "", string param3 = "") => InvokeOnStreamerAsync("AddConsoleDebugCommand", group, method, param1, param2, param3);

        public Task<Guid> GetApplicationId() => InvokeOnStreamerAsync<Guid>("GetApplicationId");

        public Task<T> StreamerInvokeAsync<T>(string method, params object[] args) => InvokeOnStreamerAsync<T>(method, args);

        public Task StreamerInvokeAsync(string method, params object[] args) => InvokeOnStreamerAsync(method, args);

        public Task UnsafeStreamerInvokeAsync(string method, params object[] args) => InvokeOnStreamerAsync(method, args);

        #endregion

        #region Received from the server

        protected void Entity_Invalidated(Guid id, string entityType, uint flags) => EntityInvalidated?.Invoke(id, entityType, flags);

        protected void Entity_Removed(Guid id, string entityType) => EntityRemoved?.Invoke(id, entityType);

        protected void Entity_Added(Guid id, string entityType) => EntityAdded?.Invoke(id, entityType);

        public void Entity_EventReceived(string apiEvent)
        {
            // Counts the length of the text, in characters, as received bytes before parsing. A
            // text that is not a JSON object throws from Parse and raises no event.
            _parent.Stats.AddReceivedByte(apiEvent.Length);
            EventReceived?.Invoke(JObject.Parse(apiEvent));
        }

        /// <summary>
        /// A query that is not a JSON object throws from Parse before any handler runs.
        /// </summary>
        protected void Report_QueryReceived(string query) => QueryReceived?.Invoke(JObject.Parse(query));

        protected void Request_Received(Guid id, JObject request, Guid sourceUser, Guid sourceApplication) => RequestReceived?.Invoke(id, request, sourceUser, sourceApplication);

        protected void Request_ConsoleCommandReceived(Guid id, string group, string method, string param1, string param2, string param3) => ConsoleCommandRequestReceived?.Invoke(id, group, method, param1, param2, param3);

        #endregion

        public virtual void Dispose()
        {
            // Dispose cannot await, so it hands DisposeAsync to FireAndForget.
            DisposeAsync().FireAndForget();
        }

        public virtual async Task DisposeAsync()
        {
            // Only a started stream is stopped; disposing a stopped one does nothing here.
            if (_streamerStarted)
                await StopStreamerAsync().ConfigureAwait(false);
        }
    }
}
