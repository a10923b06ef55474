/*
 * Receives the same server-admin notifications as the event-stream variant, but over an ASP.NET
 * SignalR hub connection. StartStreamerAsync builds a fresh HubConnection to the parent's server
 * URL with its authorization and extra headers. It registers handlers on a "ServerAdminHub" proxy
 * that forward to the base class's Streamer_* methods, starts the connection and then verifies the
 * login. Hub state changes are relayed to OnStateChangedAsync. Server calls go through the proxy
 * and do nothing while the proxy is missing or the hub is not connected.
 * StopStreamerInternalImplAsync detaches, stops and disposes the hub and clears both fields.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Connection.Streamers;
using Lantedor.Sdk.Rest.Client.Helpers;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection.ServerAdminStreamers
{
    public class ServerAdminSignalRStreamer : ServerAdminStreamerBase
    {
        protected HubConnection _directoryHub;
        protected IHubProxy _serverAdminHubProxy;

        public override string StreamerConnectionId
        {
            get
            {
                // Null while there is no hub.
                return _directoryHub?.ConnectionId;
            }
        }

        /// <summary>
        /// Updates only the current hub; without one the value is dropped, and a later start copies
        /// _parent.AuthorizationHeader instead.
        /// </summary>
        public override string AuthorizationHeader
        {
            set
            {
                if (_directoryHub != null)
                {
                    _directoryHub.Headers["Authorization"] = value;
                }
            }
        }

        public HubConnection HubConnection
        {
            get { return _directoryHub; }
        }

        public IHubProxy HubProxy
        {
            get { return _serverAdminHubProxy; }
        }

        public ServerAdminSignalRStreamer(IRestConnection parent)
            : base(parent)
        {
        }

        /// <summary>
        /// As an async void event handler it has no task to carry errors, so the catch keeps
        /// failures of OnStateChangedAsync from escaping.
        /// </summary>
        private async void DirectoryRestHub_StateChanged(StateChange state)
        {
            try
            {
                await OnStateChangedAsync(state.NewState.ToConnectionState());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns Unauthorized for a 401 during start, a hub that is not connected afterwards, or
        /// a failed logon. It returns RequestTimeout for any other start failure, and with the
        /// abort flag when cancelled.
        /// </summary>
        public override async Task<Client.Interfaces.IRestResponse> StartStreamerAsync(CancellationToken cancelToken)
        {
            _streamerStarted = true;

            if (_startStreamerToken != null)
            {
                _startStreamerToken.Cancel();
                _startStreamerToken.Dispose();
                _startStreamerToken = null;
            }

            _startStreamerToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);

            _directoryHub = new HubConnection(_parent.RestServerUrl);

            _directoryHub.Headers["Authorization"] = _parent.AuthorizationHeader;

            // Headers is a dictionary, so an additional header whose key is already present, such
            // as Authorization, makes Add throw.
            foreach (var header in _parent.AdditionalHeaders.Values)
            {
                _directoryHub.Headers.Add(header.Key, header.Value);
            }

            // Subscribed before Start so the Connecting and Connected transitions are reported.
            _directoryHub.StateChanged += DirectoryRestHub_StateChanged;

            _serverAdminHubProxy = _directoryHub.CreateHubProxy("ServerAdminHub");

            // Handlers must be registered before Start; each hub method name and argument order
            // must match what the server sends.
            _serverAdminHubProxy.On<bool>("DirectoryStartedUpdated", (bool started) =>
            {
                Streamer_DirectoryStartedUpdated(started);
            });
            _serverAdminHubProxy.On<bool>("DirectoryReadyUpdated", (bool ready) =>
            {
                Streamer_DirectoryReadyUpdated(ready);
            });
            _serverAdminHubProxy.On<JObject>("DirectoryDatabaseUpdated", (JObject status) =>
            {
                Streamer_DirectoryDatabaseUpdated(status);
            });

            _serverAdminHubProxy.On<Guid, int, bool, bool, string, string>("DatabaseOperationProgress", (Guid id, int progress, bool completed, bool success, string msg, string details) =>
            {
                Streamer_DatabaseOperationProgress(id, progress, completed, success, msg, details);
            });

            _serverAdminHubProxy.On<Guid, string, string, int, string>("DatabaseUpgradeProgress", (Guid id, string title, string state, int progress, string message) =>
            {
                Streamer_DatabaseUpgradeProgress(id, title, state, progress, message);
            });

            _serverAdminHubProxy.On<Guid, bool, string, string>("DatabaseUpgradeCompleted", (Guid id, bool success, string msg, string details) =>
            {
                Streamer_DatabaseUpgradeCompleted(id, success, msg, details);
            });

            _serverAdminHubProxy.On<string>("ServerAvailabilityStateUpdated", (string state) =>
            {
                Streamer_ServerAvailabilityStateUpdated(state);
            });

            _serverAdminHubProxy.On<bool>("ServiceReadyUpdated", (bool ready) =>
            {
                Streamer_ServiceReadyUpdated(ready);
            });

            // The cast selects the parameterless On overload for a message with no arguments.
            _serverAdminHubProxy.On("LicenseChanged", (Action)(() =>
            {
                Streamer_LicenseChanged();
            }));

            // The local copy keeps referring to this connection for the rest of the method even if
            // _directoryHub is cleared meanwhile.
            var hub = _directoryHub;

            try
            {
                await hub.Start().WithCancellation(_startStreamerToken.Token).ConfigureAwait(false);
            }
            catch(HttpClientException httpClientException)
            {
                _startStreamerToken = null;

                // Only a 401 maps to Unauthorized; every other start failure maps to
                // RequestTimeout, with no abort flag.
                if (httpClientException.Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new RestResponse(HttpStatusCode.Unauthorized);
                }

                return new RestResponse(HttpStatusCode.RequestTimeout);
            }
            catch (Exception)
            {
                _startStreamerToken = null;
                return new RestResponse(HttpStatusCode.RequestTimeout);
            }

            if (_startStreamerToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
            {
                _startStreamerToken = null;
                return new RestResponse(HttpStatusCode.RequestTimeout, true);
            }
            _startStreamerToken = null;

            // Start can complete without reaching Connected; that case is reported as
            // Unauthorized.
            if (hub.State.ToConnectionState() != StreamerBase.ConnectionState.Connected)
            {
                return new RestResponse(HttpStatusCode.Unauthorized);
            }

            try
            {
                JObject logonResult = await VerifyConnectionAsync().ConfigureAwait(false);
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
        /// Detaches the state handler first, so stopping and disposing this hub raise no state
        /// changes. Errors from Stop and Dispose are swallowed so the fields are still cleared.
        /// </summary>
        protected override Task StopStreamerInternalImplAsync()
        {
            if (_directoryHub != null)
            {
                _directoryHub.StateChanged -= DirectoryRestHub_StateChanged;

                if (_startStreamerToken != null)
                {
                    _startStreamerToken.Cancel();
                    _startStreamerToken = null;
                }

                _serverAdminHubProxy = null;

                try
                {
                    _directoryHub.Stop(new TimeSpan(3000));
                }
                catch (Exception)
                {
                }

                try
                {
                    _directoryHub.Dispose();
                }
                catch (Exception)
                {
                }

                _directoryHub = null;
            }

            return Task.CompletedTask;
        }

        protected override Task<T> InvokeOnStreamerAsync<T>(string method, params object[] args)
        {
            if (_serverAdminHubProxy != null && _directoryHub.State.ToConnectionState() ==
                StreamerBase.ConnectionState.Connected)
            {
                // Only this generic overload applies the MaxStreamerCallDelay timeout; the
                // non-generic one awaits the hub call without a limit.
                return _serverAdminHubProxy.Invoke<T>(method, args).WithTimeout(MaxStreamerCallDelay);
            }

            // When not connected the call is skipped and default(T) is returned instead of an
            // error.
            return Task.FromResult(default(T));
        }

        protected override Task InvokeOnStreamerAsync(string method, params object[] args)
        {
            if (_serverAdminHubProxy != null && _directoryHub.State.ToConnectionState() == StreamerBase.ConnectionState.Connected)
            {
                return _serverAdminHubProxy.Invoke(method, args);
            }

            return Task.CompletedTask;
        }
    }
}
