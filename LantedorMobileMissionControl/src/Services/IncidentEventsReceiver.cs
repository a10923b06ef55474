/*
 * Keeps a server-sent event stream open to the incident manager role while the user is logged on,
 * and raises IncidentEventReceived for each event it can parse. Logon state changes start or stop
 * the stream. StartStreamAsync posts a wrapped v2/sse request through the role manager's
 * executeapirequest endpoint, using a fresh client id and cancellation source. Each streamed JSON
 * item goes to OnEventsReceived. When a new token is applied while a stream runs,
 * RenewWebTokenAsync sends it with the same client id to the web token endpoint. _isStreamStarted
 * guards against starting twice and against stopping or renewing when nothing runs.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Events;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Services
{
    /// <summary>
    /// It's a class to get incidents events
    /// </summary>
    internal class IncidentEventsReceiver : IIncidentEventsReceiver
    {
        private const string contentType = "text/event-stream";
        private readonly string _updateTokenEndPoint = "v2/WebToken";
        private CancellationTokenSource _cancellationToken;
        private readonly IWorkspaceSecurityCenterClient _scClient;
        private bool _isStreamStarted;
        private Guid _clientId;

        public event EventHandler<IncidentEvent> IncidentEventReceived;

        public IncidentEventsReceiver(IWorkspaceSecurityCenterClient scClient)
        {
            _scClient = scClient;
            // The handlers are attached before the initial start, so logon changes after
            // construction also drive the stream.
            _scClient.LogonStateChanged += OnLogonStateChanged;
            _scClient.TokenApplied += OnTokenApplied;

            _cancellationToken = new CancellationTokenSource();

            // start disabled if not already logged in
            if (_scClient.IsLoggedOn)
                StartStreamAsync().FireAndForget();
        }

        /// <summary>
        /// Start Streaming
        /// </summary>

        private async Task StartStreamAsync()
        {
            if (_isStreamStarted)
                return;

            // The flag is set before the first await, so a second call made during setup returns
            // at once. It is cleared only by StopStream, not when the stream call ends or fails.
            _isStreamStarted = true;

            // generate a new clientid to receive specific.
            _clientId = Guid.NewGuid();
            // Create a new cancellation token at each request to avoid disposed token.
            _cancellationToken = new CancellationTokenSource();

            var request = new RoleManager.ExecuteRequest
            {
                RoleType = Module.IncidentManagerGuid,
                Url = "v2/sse",
                Method = "GET",
                ContentType = contentType
            };

            // CurrentToken is split on spaces and its second part is used, so it must hold a
            // scheme and a value separated by a space.
            request.Headers.Add("Authorization", "Bearer " + _scClient.CurrentToken.Split(' ')[1]);
            request.Headers.Add("ClientId", _clientId.ToString());

            try
            {
                // If RoleManager is not the concrete RoleManager type, no stream is opened and the
                // method returns with the flag still set.
                if (_scClient.RoleManager is RoleManager roleManager)
                {
                    var uri = roleManager.BaseUri + "/executeapirequest";

                    await _scClient.Rest.GetStreamedJsonAsync(
                        uri, "POST", request.ToJson(false).ToString(),
                        httpRequest =>
                        {
                            // No timeout for stream (infinite request)
                            httpRequest.Timeout = -1;
                            httpRequest.ContentType = contentType;
                        }, incidentEvent =>
                        {
                            OnEventsReceived(incidentEvent.ToString());
                            return Task.CompletedTask;
                        }, _cancellationToken.Token);
                }
            }
            catch(Exception ex)
            {
                // A failure caused by StopStream cancelling the token is not traced; any other
                // failure is.
                if (!_cancellationToken.IsCancellationRequested)
                    Application.Current.Trace(nameof(IncidentEventsReceiver) + "." + nameof(StartStreamAsync) + " failed.", ex);
            }
        }

        private async Task RenewWebTokenAsync(string authorization)
        {
            if (!_isStreamStarted)
                return;

            // Communication session for streaming is based on the web token.
            // a new token is required to continue the logged on state.
            var request = new RoleManager.ExecuteRequest
            {
                RoleType = Module.IncidentManagerGuid,
                Url = _updateTokenEndPoint ?? "",
                Method = "GET"
            };

            // The header comes from the REST client's current authorization, and the client id is
            // the one sent when the stream was opened.
            request.Headers.Add("Authorization", authorization);
            if (_clientId != Guid.Empty)
                request.Headers.Add("ClientId", _clientId.ToString());

            var response = await _scClient.RoleManager.ExecuteApiRequestAsync(request);
            // Any status other than 200 OK is only traced; nothing is retried and no exception is
            // raised.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                Application.Current.Trace("Error", $"Request {request.Url} returned {response.StatusCode} status code.", "");
            }
        }

        /// <summary>
        /// Stop Streaming
        /// </summary>
        private void StopStream()
        {
            // The source is disposed after being cancelled, so only a running stream is stopped:
            // StartStreamAsync creates a fresh one.
            if (!_isStreamStarted)
                return;
            _isStreamStarted = false;
            _cancellationToken?.Cancel();
            _cancellationToken?.Dispose();
        }

        private void OnEventsReceived(string json)
        {
            try
            {
                var incidentEvent = JsonConvert.DeserializeObject<IncidentEvent>(json, new IncidentEventConverter());
                // A null result is dropped, and parse failures are traced and swallowed, so the
                // streaming callback that calls this still completes normally.
                if (incidentEvent != null)
                    IncidentEventReceived?.Invoke(this, incidentEvent);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Could not deserialize event " + json, ex);
            }
        }

        private void OnTokenApplied(object sender, SecurityCenterClient.UserTokenData e)
        {
            // Renewal is fire-and-forget, and any failure is traced together with the stream's
            // client id.
            RenewWebTokenAsync(_scClient.Rest.AuthorizationHeader).OnException(c =>
            {
                Application.Current.Trace($"Could not update sse stream {_clientId}", c);
            }).FireAndForget();
        }

        private void OnLogonStateChanged(object sender, LogonStateChangedArgs e)
        {
            // The stream runs while logged on (StartStreamAsync returns at once when it runs
            // already) and stops in every other state.
            if (e.State == Lantedor.Sdk.Rest.Client.Client.Args.LogonState.LoggedOn ||
                e.State == Lantedor.Sdk.Rest.Client.Client.Args.LogonState.ReloggedOn)
                StartStreamAsync().FireAndForget();
            else
                StopStream();
        }
    }
}
