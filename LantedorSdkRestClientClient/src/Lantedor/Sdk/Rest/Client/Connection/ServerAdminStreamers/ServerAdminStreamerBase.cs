/*
 * Base for a transport that carries the server's administration stream. A derived class starts and
 * stops the transport, performs named calls on it, and calls the protected Streamer_ methods when
 * a message arrives. Each of those methods raises the matching public event and does nothing when
 * no handler is attached. The connection state changes only through OnStateChangedAsync, and
 * StopStreamerAsync reports Disconnected after stopping.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection.ServerAdminStreamers
{
    /// <summary>
    /// The stream of the server's administration: readiness of the service and the directory, availability, licence and
    /// database operations. A streamer carries it over its own transport; this base raises what it receives.
    /// </summary>
    public abstract class ServerAdminStreamerBase : IDisposable
    {
        protected const int MaxStreamerCallDelay = 60000;

        /// <summary>
        /// The connection this stream belongs to, given at construction.
        /// </summary>
        protected readonly IRestConnection _parent;
        /// <summary>
        /// Cleared by StopStreamerAsync and read by Dispose to decide whether to stop. It is
        /// protected so a derived class can set it.
        /// </summary>
        protected bool _streamerStarted;
        protected CancellationTokenSource _startStreamerToken;

        protected ServerAdminStreamerBase(IRestConnection parent)
        {
            _parent = parent;
        }

        public event Action<StreamerBase.ConnectionState> StreamerStateChanged;
        public event Action<bool> ServiceReadyUpdated;
        public event Action<bool> DirectoryStartedUpdated;
        public event Action<bool> DirectoryReadyUpdated;
        public event Action<string> ServerAvailabilityStateUpdated;
        public event Action LicenseChanged;
        public event Action<JObject> DirectoryDatabaseUpdated;
        public event Action<Guid, int, bool, bool, string, string> DatabaseOperationProgress;
        public event Action<Guid, string, string, int, string> DatabaseUpgradeProgress;
        public event Action<Guid, bool, string, string> DatabaseUpgradeCompleted;

        public abstract string StreamerConnectionId { get; }

        /// <summary>
        /// Setting it does nothing here; a derived class may override the setter to use the value.
        /// </summary>
        public virtual string AuthorizationHeader { set { } }

        public bool StreamerStarted => _streamerStarted;

        public StreamerBase.ConnectionState StreamerConnectionState { get; private set; } = StreamerBase.ConnectionState.Disconnected;

        public abstract Task<IRestResponse> StartStreamerAsync(CancellationToken cancelToken);

        protected abstract Task StopStreamerInternalImplAsync();

        protected abstract Task<T> InvokeOnStreamerAsync<T>(string method, params object[] args);

        protected abstract Task InvokeOnStreamerAsync(string method, params object[] args);

        public async Task StopStreamerAsync()
        {
            // Cleared before the transport stops, so StreamerStarted reads false during the stop
            // and a later Dispose does not start a second one.
            _streamerStarted = false;
            await StopStreamerInternalImplAsync().ConfigureAwait(false);
            // Disconnected is reported once the transport has stopped, even if it was never
            // started; if the stop throws, nothing is reported.
            await OnStateChangedAsync(StreamerBase.ConnectionState.Disconnected).ConfigureAwait(false);
        }

        /// <summary>
        /// Named calls pass the method name and arguments straight to the transport.
        /// </summary>
        public Task<T> StreamerInvokeAsync<T>(string method, params object[] args) => InvokeOnStreamerAsync<T>(method, args);

        public Task StreamerInvokeAsync(string method, params object[] args) => InvokeOnStreamerAsync(method, args);

        /// <summary>Asks the server whether the session is logged on; the answer holds LoginResult (200 when it is).</summary>
        protected Task<JObject> VerifyConnectionAsync()
        {
            return InvokeOnStreamerAsync<JObject>("VerifyConnection");
        }

        protected Task OnStateChangedAsync(StreamerBase.ConnectionState state)
        {
            // The state is stored before the event is raised, so a handler reading
            // StreamerConnectionState sees the new value. Handlers run on the caller's thread, and
            // the task returned is already complete.
            StreamerConnectionState = state;
            StreamerStateChanged?.Invoke(state);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each of these forwards one stream message to its event; with no subscriber, a message is
        /// dropped.
        /// </summary>
        protected void Streamer_ServiceReadyUpdated(bool ready) => ServiceReadyUpdated?.Invoke(ready);

        protected void Streamer_DirectoryStartedUpdated(bool started) => DirectoryStartedUpdated?.Invoke(started);

        protected void Streamer_DirectoryReadyUpdated(bool ready) => DirectoryReadyUpdated?.Invoke(ready);

        protected void Streamer_ServerAvailabilityStateUpdated(string state) => ServerAvailabilityStateUpdated?.Invoke(state);

        protected void Streamer_LicenseChanged() => LicenseChanged?.Invoke();

        protected void Streamer_DirectoryDatabaseUpdated(JObject status) => DirectoryDatabaseUpdated?.Invoke(status);

        protected void Streamer_DatabaseOperationProgress(Guid id, int progress, bool completed, bool success, string message, string details) => DatabaseOperationProgress?.Invoke(id, progress, completed, success, message, details);

        protected void Streamer_DatabaseUpgradeProgress(Guid id, string title, string state, int progress, string message) => DatabaseUpgradeProgress?.Invoke(id, title, state, progress, message);

        protected void Streamer_DatabaseUpgradeCompleted(Guid id, bool success, string message, string details) => DatabaseUpgradeCompleted?.Invoke(id, success, message, details);

        public virtual void Dispose()
        {
            // Dispose does not await the stop; it hands the task to FireAndForget.
            if (_streamerStarted)
                StopStreamerAsync().FireAndForget();
        }
    }
}
