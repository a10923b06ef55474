/*
 * Delivers entity and request notifications to the base class handlers through an ASP.NET SignalR
 * hub connection, and sends calls back through its hub proxy. Each start builds a new
 * HubConnection with the parent's URL and headers and registers one proxy callback per server
 * message. It then starts the hub, with an overridden transport if one was set, and checks the
 * logon. The hub's StateChanged events drive the base connection state until stop unhooks them and
 * disposes the hub. Invokes go out only while the proxy exists and the hub is connected, and each
 * adds its estimated size to the parent's send statistics.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Net;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Connection.Streamers
{
    public class SignalRStreamer : StreamerBase
    {
        #region Members

        /// <summary>
        /// Replaced by each start and set back to null by stop. StreamerConnectionId, the header
        /// setter and the invokes all read it.
        /// </summary>
        protected HubConnection _directoryHub;

        protected IHubProxy _entitiesStreamHubProxy;

        public override string StreamerConnectionId => _directoryHub?.ConnectionId;

        public override string AuthorizationHeader
        {
            // Only reaches a hub that already exists. A hub created later takes the parent's
            // AuthorizationHeader at start instead.
            set
            {
                if (_directoryHub != null)
                    _directoryHub.Headers["Authorization"] = value;
            }
        }
        /// <summary>
        /// Connection with server
        /// </summary>
        public HubConnection HubConnection
        {
            get { return _directoryHub; }
        }

        /// <summary>
        /// Proxy to Lantedor API
        /// </summary>
        public IHubProxy HubProxy
        {
            get { return _entitiesStreamHubProxy; }
        }

        /// <summary>
        /// Returns the transport set through OverrideDefaultSignalRTransport, or null when
        /// none was set.
        /// </summary>
        public IClientTransport ClientTransport
        {
            get
            {
                IClientTransport clientTransport = _clientTransport;
                return clientTransport;
            }
        }
        protected IClientTransport _clientTransport = null;
        #endregion

        #region Constructors

        public SignalRStreamer(RestConnection parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Allowed only while disconnected, since the transport is read only when a start calls
        /// Start on the hub.
        /// </summary>
        public void OverrideDefaultSignalRTransport(IClientTransport transport)
        { 
            if (StreamerConnectionState != ConnectionState.Disconnected)
                throw new Exception("Configure it before establishing a connection!");

            _clientTransport = transport;
        }
        #endregion

        #region Private 

        /// <summary>
        /// The handler is async void, so an exception from the state change has no caller to reach
        /// and is swallowed here.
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
        /// The start body runs through _streamerTaskQueue.Enqueue, and its response is returned
        /// unchanged. Only an OK result also awaits the parent's connection task.
        /// </summary>
        public override async Task<IRestResponse> StartStreamerAsync(CancellationToken cancelToken)
        {
            var response = await _streamerTaskQueue.Enqueue(async () =>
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
                // The header is copied when the hub is created. A later change reaches this hub
                // only through the AuthorizationHeader setter.
                _directoryHub.Headers["Authorization"] = _parent.AuthorizationHeader;

                foreach (var header in _parent.AdditionalHeaders.Values)
                    _directoryHub.Headers.Add(header.Key, header.Value);

                _directoryHub.StateChanged += DirectoryRestHub_StateChanged;

                // The proxy and its callbacks are set up before Start, as the hub connection only
                // subscribes to hubs created beforehand.
                _entitiesStreamHubProxy = _directoryHub.CreateHubProxy(_parent.EntitiesStreamHubName);

                _entitiesStreamHubProxy.On<Guid, string, uint>("entityInvalidated",
                    (id, entityType, flags) => Entity_Invalidated(id, entityType, flags));
                _entitiesStreamHubProxy.On<Guid, string>("entityRemoved",
                    (id, entityType) => Entity_Removed(id, entityType));
                _entitiesStreamHubProxy.On<Guid, string>("entityAdded",
                    (id, entityType) => Entity_Added(id, entityType));
                _entitiesStreamHubProxy.On<string>("eventReceived",
                    (apiEvent) => Entity_EventReceived(apiEvent));
                _entitiesStreamHubProxy.On<string>("queryReceived",
                    (query) => Report_QueryReceived(query));
                _entitiesStreamHubProxy.On<Guid, string, Guid, Guid>("requestReceived",
                    (id, request, user, application) => Request_Received(id, JObject.Parse(request), user, application));
                _entitiesStreamHubProxy.On<Guid, string, string, string, string, string>("consoleCommandRequestReceived",
                    (id, group, method, param1, param2, param3) => Request_ConsoleCommandReceived(id, group, method, param1, param2, param3));
                // A server "disposed" message disposes the hub connection directly.
                _entitiesStreamHubProxy.On("disposed", () => _directoryHub.Dispose());

                _parent.ConfigureStreamer();

                var hubAuth = this._directoryHub;

                try
                {
                    // The start waits on the linked token, so the caller's token, or a newer start
                    // cancelling this one, stops the wait.
                    if (_clientTransport != null)
                        await hubAuth.Start(_clientTransport).WithCancellation(_startStreamerToken.Token).ConfigureAwait(false);
                    else
                        await hubAuth.Start().WithCancellation(_startStreamerToken.Token).ConfigureAwait(false);
                }
                catch (HttpClientException ex)
                {
                    _startStreamerToken = null;
                    // An HTTP 401 from the server becomes Unauthorized. Any other HTTP error, and
                    // any other exception below, is reported as RequestTimeout.
                    if (ex.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        return new RestResponse(System.Net.HttpStatusCode.Unauthorized, false);
                    else
                        return new RestResponse(System.Net.HttpStatusCode.RequestTimeout, false);
                }
                catch (Exception)
                {
                    _startStreamerToken = null;
                    return new RestResponse(System.Net.HttpStatusCode.RequestTimeout, false);
                }

                // Cancellation noticed after Start returned gives RequestTimeout. This is the only
                // exit in this method that passes true.
                if (_startStreamerToken.IsCancellationRequested || cancelToken.IsCancellationRequested)
                {
                    _startStreamerToken = null;
                    return new RestResponse(System.Net.HttpStatusCode.RequestTimeout, true);
                }
                else
                {
                    _startStreamerToken = null;

                    // Start can return without the hub reaching Connected. That case is reported
                    // as Unauthorized before any logon check.
                    if (hubAuth.State.ToConnectionState() != ConnectionState.Connected)
                        return new RestResponse(System.Net.HttpStatusCode.Unauthorized, false);
                    else
                    {
                        try
                        {
                            var logonResult = await VerifyConnectionAsync().ConfigureAwait(false);
                            int? statusCode = logonResult.SelectIntToken("LoginResult");
                            JObject reason = logonResult.SelectJObjectToken("FailedReason");

                            // A missing LoginResult is null and fails this test as well. An
                            // exception from the check becomes Unauthorized with no reason.
                            if (statusCode != 200)
                                return new RestResponse(System.Net.HttpStatusCode.Unauthorized, false, reason.ToString());
                        }
                        catch (Exception)
                        {
                            return new RestResponse(System.Net.HttpStatusCode.Unauthorized, false);
                        }

                        return new RestResponse(System.Net.HttpStatusCode.OK, false);
                    }
                }
            });

            if (response.StatusCode == HttpStatusCode.OK)
                await _parent.OnConnectionTask().ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// StateChanged is unhooked first, so stopping sends no state reports through the handler.
        /// The proxy is nulled so invokes send nothing, and failures of Stop or Dispose are ignored
        /// so the hub reference is always cleared.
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

                _entitiesStreamHubProxy = null;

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

        #endregion

        /// <summary>
        /// Sends only while the proxy exists and the hub is Connected, and otherwise returns
        /// default(T) without a call. The byte count is an estimate: the method name length, each
        /// string's length, and 4 per int, with nothing for other types. Invoke("Subscribe", "abc",
        /// 5) adds 9 + 3 + 4 = 16. The call passes through WithTimeout(MaxStreamerCallDelay).
        /// </summary>
        protected override Task<T> InvokeOnStreamerAsync<T>(string method, params object[] args)
        {
            if (_entitiesStreamHubProxy != null 
                && _directoryHub.State.ToConnectionState() == ConnectionState.Connected)
            {
                _parent.Stats.AddSendByte(method.Length);

                foreach (object item in args)
                {
                    if (item is string)
                        _parent.Stats.AddSendByte(((string)item).Length);

                    if (item is int)
                        _parent.Stats.AddSendByte(4);
                }

                return _entitiesStreamHubProxy.Invoke<T>(method, args).WithTimeout(MaxStreamerCallDelay);
            }

            return Task.FromResult(default(T));
        }

        /// <summary>
        /// Same gate and byte count as the typed overload, but the call isn't wrapped in
        /// WithTimeout.
        /// </summary>
        protected override Task InvokeOnStreamerAsync(string method, params object[] args)
        {
            if (_entitiesStreamHubProxy != null
                && _directoryHub.State.ToConnectionState() == ConnectionState.Connected)
            {
                _parent.Stats.AddSendByte(method.Length);

                foreach (object item in args)
                {
                    if (item is string)
                        _parent.Stats.AddSendByte(((string)item).Length);

                    if (item is int)
                        _parent.Stats.AddSendByte(4);
                }

                return _entitiesStreamHubProxy.Invoke(method, args);
            }

            return Task.CompletedTask;
        }
    }
}
