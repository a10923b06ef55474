using Lantedor.Media.Gateway.Client;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Client.Model.Event;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Connection.Streamers;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Queries;
using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Microsoft.AspNet.SignalR.Client.Http;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Client
{
    public class MobileClient : SecurityCenterClient
    {
        /// <summary>
        /// Represents the load balancing server resolution of information about a server.
        /// </summary>
        internal class LoadBalancingResolutionInfo
        {
            /// <summary>
            /// Declares a new structure that contains the information about the server to be used for further communication.
            /// </summary>
            /// <param name="server">The server.</param>
            /// <param name="certificateThumbprint">The certificate thumb print.</param>
            /// <param name="isLoadBalanced">True if the server is a load balancing server, False otherwise.</param>
            /// <param name="mainServerContacted">True if the main server has been contacted, False otherwise.</param>
            public LoadBalancingResolutionInfo(string server, string certificateThumbprint, bool isLoadBalanced, bool mainServerContacted)
            {
                Server = server;
                CertificateThumbprint = certificateThumbprint;
                IsLoadBalanced = isLoadBalanced;
                MainServerContacted = mainServerContacted;
            }

            /// <summary>
            /// The server name.
            /// </summary>
            public string Server { get; }

            /// <summary>
            /// The main server contacted.
            /// </summary>
            public bool MainServerContacted { get; }

            /// <summary>
            /// The value indicating whether the <see cref="Server"/> is a load balanced server.
            /// </summary>
            public bool IsLoadBalanced { get; }

            /// <summary>
            /// The thumbprint of the certificate for the server
            /// </summary>
            public string CertificateThumbprint { get; }
        }

        /// <summary>
        /// Mobile unique registration info
        /// </summary>
        public class MobileRegistrationInfo
        {
            /// <summary>
            /// Build the mobile registration info
            /// </summary>
            /// <param name="uniqueDeviceId">Id of the device (should be the same after registration)</param>
            /// <param name="deviceName">The visible name of the device (cannot change, assigned at registration)</param>
            /// <param name="os">The version of the OS</param>
            /// <param name="appVersion">Version of the application</param>
            /// <param name="model">Phone Model</param>
            /// <param name="manufacturer">Phone Manufacturer</param>
            /// <param name="language">The language of the device</param>
            public MobileRegistrationInfo(string uniqueDeviceId, string deviceName, string os, string appVersion, string model, string manufacturer, string language = "en")
            {
                UniqueDeviceId = uniqueDeviceId;
                DeviceName = deviceName;
                OS = os;
                AppVersion = appVersion;
                Model = model;
                Manufacturer = manufacturer;
                Language = language;
            }

            /// <summary>
            /// Get or set the unique id for the device
            /// </summary>
            public string UniqueDeviceId { get; set; }

            /// <summary>
            /// Get or set the device name
            /// </summary>
            public string DeviceName { get; set; }

            /// <summary>
            /// Get or set the OS version
            /// </summary>
            public string OS { get; set; }

            /// <summary>
            /// Get or set the app Version
            /// </summary>
            public string AppVersion { get; set; }

            /// <summary>
            /// Get or set the device language
            /// </summary>
            public string Language { get; set; }

            /// <summary>
            /// Get or set the phone model
            /// </summary>
            public string Model { get; set; }

            /// <summary>
            /// Get or set the manufacturer
            /// </summary>
            public string Manufacturer { get; set; }
        }

        /// <summary>
        /// Private member variables
        /// </summary>
        private readonly Dictionary<string, string>         _advancedSettings = new Dictionary<string, string>();
        public TimeSpan                                     TimeToWaitBeforeLoadBalancingResolution { get; set; } = TimeSpan.FromSeconds(1);
        private const int                                   BaseGetLoadBalancingServersRetryTimeInSeconds = 3;
        private const int                                   MaxGetLoadBalancingServersRetryTimeInSeconds = 15;
        private readonly List<string>                       _loadBalancedServers = new List<string>();
        private CancellationTokenSource                     _loadBalanceToken = null;
        private CancellationTokenSource                     _cameraToken = null;
        private SemaphoreSlim                               _cameraSemaphore = new SemaphoreSlim(1);
        private AsyncStreamWriter                           _cameraStream = null;
        private Timer                                       _pingTimer;
        private TimeSpan                                    PingDelay = TimeSpan.FromMinutes(5);
        private List<IEntityCacheTask>                      _monitorTask = new List<IEntityCacheTask>();
        private readonly object                             _monitorTaskLock = new object();
        private Task                                        _currentUpdateImageTask = null;
        private Guid                                        _currentStreamingCamId = Guid.Empty;

        /// <summary>
        /// The mobile registration information object
        /// </summary>
        public MobileRegistrationInfo RegistrationInfo { get; }

        /// <summary>
        /// Get the Id of the mobile application.
        /// </summary>
        /// <remarks>Returns <see cref="Guid.Empty"/> if application is not registered (using Connect Anywhere).</remarks>
        public Guid MobileApplicationId { get; private set; }

        /// <summary>
        /// Get the Id of the mobile application role.
        /// </summary>
        public Guid MobileRoleId { get; private set; }

        /// <summary>
        /// Get the Id of the mobile application role.
        /// </summary>
        public Guid MobileRoleServerId { get; private set; }

        /// <summary>
        /// Get the Id of the user who's logged
        /// </summary>
        public Guid LoggedUserId { get; private set; }

        /// <summary>
        /// Get the Id of the directory server
        /// </summary>
        public Guid DirectoryId { get; private set; }

        /// <summary>
        /// Get the name of the user who's logged
        /// </summary>
        public string LoggedUserName { get; private set; }

        /// <summary>
        /// Holds the server information.
        /// </summary>
        public MobileServiceInfo ServerInformation { get; private set; }

        /// <summary>
        /// Holds the configuration from mobile server.
        /// </summary>
        public MobileConfig RoleConfig { get; private set; }

        /// <summary>
        /// Get the unit Id of the registered mobile
        /// </summary>
        public Guid MobileVideoUnitId { get; private set; }

        /// <summary>
        /// Get the time interval for the password to expire.
        /// </summary>
        public int PasswordExpiryNotificationPeriod { get; private set; } = 0;

        /// <summary>
        /// Get the registration Fail Reason
        /// </summary>
        public string RegistrationFailReason { get; private set; }

        /// <summary>
        /// Sets whether to lock the server communication on the selected server
        /// this will override server redirection
        /// Default will be false
        /// </summary>
        public bool PreventRedirection { get; set; }

        /// <summary>
        /// Sets whether to accept only DNS named server to be load balanced connecting to.
        /// </summary>
        public bool AcceptOnlyDnsNameServer { get; set; }

        /// <summary>
        /// Manager that handles the features according to the current logged user credentials.
        /// </summary>
        public IFeatureManager FeatureManager { get; }

        /// <summary>
        /// Returns the number of messages a user can receive at any given time.
        /// </summary>
        /// <remarks>-1 means there's no limit.</remarks>
        public int InboxSizePerUser => RoleConfig?.MaxNotificationsPerUser ?? 0;

        /// <summary>
        /// Manage strongly typed push notifications
        /// </summary>
        public IPushNotificationsManager PushNotificationManager { get; }

        /// <summary>
        /// Exposes advanced settings of the mobile server.
        /// </summary>
        public AdvancedSettings AdvancedSettings => new AdvancedSettings(_advancedSettings);

        /// <summary>
        /// Flag to know if the Mobile Client should use WebSocket transport with SignalR
        /// Default value: false (we'll use WebSocket if IIS version > 8 and if not Long polling
        /// </summary>
        public bool DisableSignalRWebSocket { get; set; } = false;

        /// <summary>
        /// Event fired when a notification is received from the server
        /// </summary>
        public event EventHandler<Notification> NotificationReceived;

        /// <summary>
        /// Gets the list of load balanced servers for this host. Servers are updated after a call to <see cref="LogonAsync(LogonInfo, CancellationToken)"/>
        /// </summary>
        public IReadOnlyList<string> LoadBalancedServers => new List<string>(_loadBalancedServers);

        /// <summary>
        /// Get the last load balanced server used to login. <see cref="String.Empty"/> is a logout is called.
        /// </summary>
        public string LastLoadBalancedServerUsed { get; private set; }

        /// <summary>
        /// Get the mobile role version of the server we're login to.
        /// </summary>
        public System.Version MobileVersion { get; private set; }

        /// <summary>
        /// Request registration for is about to start, will be called before ANY registration commands will run (login, token, push notification, etc)
        /// </summary>
        public event EventHandler RegistrationInProgress;

        /// <summary>
        /// Registration failed, will be called if any of the registration calls fails (login, token, push notification, etc)
        /// </summary>
        public event EventHandler<Exception> RegistrationFailed;

        /// <summary>
        /// Build a new mobil client object
        /// </summary>
        /// <param name="info">The mobile registration info</param>
        public MobileClient(MobileRegistrationInfo info)
        {
            RegistrationInfo = info;
            DebugAppName = info.DeviceName;
            AllowImpersonate = true;
            TokenApplicationType = "MobileClient";
            FeatureManager = new FeatureManager(this);
            PushNotificationManager = new PushNotificationsManager(this);
            RegisterEventType(nameof(MapObjectUpdateEvent), typeof(MapObjectUpdateEvent));
            _pingTimer = new Timer(OnPingRequested, null, Timeout.Infinite, Timeout.Infinite);

        }

        public override void Dispose()
        {
            // The timer is nulled so that callbacks already queued, which use ?., stop re-arming
            // after disposal.
            if (_pingTimer != null)
            {
                _pingTimer.Dispose();
                _pingTimer = null;
            }
            
            base.Dispose();
        }

        /// <summary>
        /// Checks whether the <see cref="LogonInfo.Directory"/> is trusted.
        /// </summary>
        /// <param name="logonInfo">The logon information.</param>
        /// <param name="cancelToken">A cancellation token.</param>
        /// <returns>True if trusted, False otherwise.</returns>
        public async virtual Task<bool> IsDirectoryTrusted(LogonInfo logonInfo, CancellationToken cancelToken)
        {
            LoadBalancingResolutionInfo loadBalancedServer = await GetLoadBalancingResolutionInfo(logonInfo, cancelToken);
            if (loadBalancedServer == null)
            {
                return false;
            }
            // Certificates are only checked when a certificate context is set. Without one, any
            // resolved server counts as trusted.
            if (CertificateHandler.CurrentContext != null)
            {
                if (!await CertificateHandler.CurrentContext.ValidateCertificates(new List<string> { ValidateUrl(logonInfo.Directory), ValidateUrl(loadBalancedServer.Server) }))
                    return false;
            }
            return true;
        }
        #region Base Class overrides
        /// <summary>
        /// Asynchronously log on the different servers of SecurityCenter Standard
        /// </summary>
        /// <param name="logonInfo">Logon information : Username/Password/Server/Language</param>
        /// <param name="cancelToken">Cancellation token used to stop the current task</param>
        /// <returns>The string representing the authorization token</returns>
        public override async Task<IRestResponse> LogonAsync(LogonInfo logonInfo, CancellationToken cancelToken)
        {
            // Cancelling an earlier resolution still in progress stops it from overwriting
            // _loadBalancedServers or the result. The earlier source is not disposed here; its own
            // call disposes it when it returns.
            if (_loadBalanceToken != null)
            {
                _loadBalanceToken.Cancel();
                _loadBalanceToken = null;
            }

            _loadBalanceToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
            LastLoadBalancedServerUsed = string.Empty;

            LoadBalancingResolutionInfo bestServerResolutionInfo = await ResolveBestServer(logonInfo.Directory, logonInfo.GetKnownLoadBalancedServers(), TimeToWaitBeforeLoadBalancingResolution, PreventRedirection, _loadBalanceToken.Token);

            _loadBalanceToken.Dispose();
            _loadBalanceToken = null;

            if (bestServerResolutionInfo == null)
            {
                // A null result is reported to the caller as a timeout rather than as an
                // exception.
                return new RestResponse(HttpStatusCode.RequestTimeout, true /*timeout*/, null);
            }

            string bestServer = bestServerResolutionInfo.Server;
            List <string> listOfServersToValidateCertificate = new List<string> { ValidateUrl(bestServer) };
            // The directory's certificate is checked only when the main server was actually
            // contacted during resolution.
            if (bestServerResolutionInfo.MainServerContacted)
            {
                listOfServersToValidateCertificate.Add(ValidateUrl(logonInfo.Directory)); 
            }

            if (CertificateHandler.CurrentContext != null)
            {
                if (!await CertificateHandler.CurrentContext.ValidateCertificates(listOfServersToValidateCertificate))
                    return new RestResponse(WebExceptionStatus.TrustFailure);
            }

            DiagnosticManager.TraceLocal("Information", DebugAppName, "Logging on to server " + bestServer + "...", string.Empty);
            // Logon goes to the chosen server, not the one the user typed. The original logonInfo
            // is left unchanged.
            LogonInfo modifiedLogonInfo = logonInfo.AdjustServer(bestServer);
            RestResponse response = (RestResponse) await base.LogonAsync(modifiedLogonInfo, cancelToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.OK && !response.Cancelled)
            {
                try
                {
                    // Exceptions thrown by RegistrationInProgress handlers cause the connection to
                    // be dropped. A RestResponseException handled this way becomes the return
                    // value; anything else is rethrown.
                    RegistrationInProgress?.Invoke(this, EventArgs.Empty);
                    // This is only set after the handlers succeed, so it stays empty on any
                    // failure.
                    LastLoadBalancedServerUsed = bestServer;
                }
                catch (Lantedor.Sdk.Rest.Client.Connection.RestResponseException ex)
                {
                    RegistrationFailed?.Invoke(this, ex);
                    DiagnosticManager.TraceLocal("Error", DebugAppName, "After logon operation fails for server " + bestServer, ex.Message);
                    await DropConnectionAsync().ConfigureAwait(false);
                    return ex.Response;
                }
                catch (Exception ex)
                {
                    RegistrationFailed?.Invoke(this, ex);
                    DiagnosticManager.TraceLocal("Error", DebugAppName, "After logon operation fails for server " + bestServer, ex.Message);
                    await DropConnectionAsync().ConfigureAwait(false);
                    throw;
                }
            }
            else
            {
                string body = response.Body == null ? string.Empty : " - " + response.Body;
                string message = response.Cancelled ? "Cancelled" : response.ExtractErrorMessage() + body;
                DiagnosticManager.TraceLocal("Error", DebugAppName, "Logon failed for server " + bestServer, message);
            }

            return response;
        }

        /// <summary>
        /// Ask the server if the Google API key is valid
        /// </summary>
        /// <returns>The state of the Google API key on the server</returns>
        public async Task<string> GetGoogleApiKeyStateAsync()
        {
            IRestResponse response = await Rest.ExecuteRequestAsync("/mobile/googleApiKeyState", "GET").ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.GetFieldFromResponse<string>("GoogleApiKeyState");
            }
            throw new RestResponseException(response);
        }

        /// <summary>
        /// Ask the server for it's current load
        /// </summary>
        public async Task<int> GetServerLoadAsync(CancellationToken cancelToken)
        {
            IRestResponse response = await Rest.ExecuteRequestAsync("/serverInfo", "GET", null, cancelToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                ServerInfo serverInfo = ServerInfo.FromResponse(response);
                if (serverInfo != null)
                {
                    return serverInfo.Load;
                }
                return 0;
            }
            throw new RestResponseException(response);
        }

        /// <summary>
        /// Get the action from the notification
        /// </summary>
        /// <param name="notification">The notification</param>
        /// <param name="actionObject">Output action object</param>
        /// <returns>True if we were able to build an actionObject out of the notification data</returns>
        public bool TryGetActionFromNotification(Notification notification, out ActionBase actionObject)
        {
            actionObject = null;
            string payloadType = notification?.PayloadType;
            if (string.IsNullOrEmpty(payloadType))
                return false;
            // A missing payload type or one without a mapping returns false, with actionObject set
            // to null.
            if (ActionTypeMapping.ContainsKey(payloadType))
            {
                // Parse throws if the payload is not JSON, so a known payload type with a bad
                // payload raises instead of returning false.
                JObject json = JObject.Parse(notification.Payload);
                var activator = ActionTypeMapping[payloadType];
                actionObject = activator(json);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the event from the notification
        /// </summary>
        /// <param name="notification">The notification</param>
        /// <param name="eventObject">Output action object</param>
        /// <returns>True if we were able to build an actionObject out of the notification data</returns>
        public bool TryGetEventFromNotification(Notification notification, out EventBase eventObject)
        {
            eventObject = null;
            string payloadType = notification?.PayloadType;
            if (string.IsNullOrEmpty(payloadType))
                return false;
            // A missing payload type or one without a mapping returns false, with eventObject set
            // to null.
            if (EventTypeMapping.ContainsKey(payloadType))
            {
                JObject json = JObject.Parse(notification.Payload);
                var activator = EventTypeMapping[payloadType];
                eventObject = activator();
                eventObject.LoadFields(json);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the events received from the server and raises <see cref="NotificationReceived"/> for mailbox notifications
        /// </summary>
        /// <param name="obj">The received event</param>
        protected override void Rest_EventReceived(JObject obj)
        {
            base.Rest_EventReceived(obj);
            if (NotificationReceived != null)
            {
                Notification notification = null;
                try
                {
                    // Only events carrying IsInMailbox count as notifications. Other events go
                    // only through the base handling.
                    if (obj.SelectStringToken("IsInMailbox") != null)
                    {
                        notification = JsonConvert.DeserializeObject<Notification>(obj.ToString(Formatting.None));
                        NotificationReceived(this, notification);
                    }
                }
                catch (Exception ex)
                {
                    TraceLocal("Error while handling notification received event", ex);
                }

                try
                {
                    if (notification != null)
                    {
                        // The acknowledgement is fire-and-forget and only sent after listeners
                        // were given the notification. If deserialization failed, notification
                        // stays null and nothing is acknowledged.
                        Rest.StreamerInvokeAsync("AcknowledgeNotification", RegistrationInfo.UniqueDeviceId, notification.UniqueId).FireAndForget();
                    }
                }
                catch (Exception ex)
                {
                    TraceLocal("Error while acknowledging server of notification received", ex);
                }
            }
        }
        #endregion
        #region Add functionnality to SecurityCenterClient
        /// <summary>
        /// Changes the language of the application
        /// </summary>
        /// <param name="language">2 letters code indicating the current language (ex: fr, en, ...)</param>
        /// <returns>The asynchronous result indicating whether the change was successfull or not</returns>
        public Task<IRestResponse> SetLanguageAsync(string language)
        {
            RegistrationInfo.Language = language;
            if (IsLoggedOn)
            {
                return Rest.ExecuteRequestAsync("/Mobile/language/" + language, "POST", string.Empty);
            }
            // When logged off, the language is only stored locally and is sent with the next
            // registration payload. An empty response is returned.
            return Task.FromResult<IRestResponse>(new RestResponse());
        }

        /// <summary>
        /// Changes an expired password before logon, on a connection of its own to the directory
        /// signed with the old password
        /// </summary>
        public Task<IRestResponse> ChangeExpiredPasswordAsync(string directory, string username, string oldPassword, string newPassword)
        {
            JObject jPayload = new JObject { { "New", newPassword }, { "Old", oldPassword } };
            return BuildRestConnection(directory, username, oldPassword, null).ExecuteRequestAsync("/ChangeExpiredPassword", "POST", jPayload.ToString());
        }

        /// <summary>
        /// Register a video feed, this should be done before calling <see cref="UpdateCameraImageAsync(byte[])"/>
        /// and once the last image has been sent, <see cref="RegisterCameraFeedAsync(bool activate)"/>
        /// </summary>
        /// <param name="activate">Specify if the camera should be activated</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>The result of the video feed registration process</returns>
        public async Task<CameraActivationResponse> RegisterCameraFeedAsync(bool activate, CancellationToken? token)
        {
            if (!activate)
            {
                if (_cameraToken != null)
                {
                    _cameraToken.Cancel();
                }

                // The task field is cleared before the wait, so a concurrent activate request can
                // start a new stream. The stop waits at most 10 seconds for the stream to close.
                Task tempTask = _currentUpdateImageTask;
                _currentUpdateImageTask = null;
                if (tempTask != null)
                {
                    await tempTask.WithTimeout(10000).ConfigureAwait(false);
                }
            }
            else
            {
                // Activating while a stream already runs reuses it and returns the last camera id
                // without calling the server.
                if (_currentUpdateImageTask != null)
                {
                    return CameraActivationResponse.FromSuccess(_currentStreamingCamId);
                }

                // The task is started without being awaited. It opens the push stream in the
                // background, so _cameraStream may still be null right after this returns.
                _currentUpdateImageTask = UpdateCameraImageTask();
            }


            CameraActivationResponse camResponse = CameraActivationResponse.FromError(
                "Cannot unregister on server since disconnected");
            // The server is only told when logged on. Otherwise the result is an error and the
            // local camera id is reset.
            if (IsLoggedOn)
            {

                JObject cmd = new JObject();
                cmd.Add("activate", activate);
                JObject response = await Rest.StreamerInvokeAsync<JObject>("RegisterCameraFeed", cmd.ToString()).ConfigureAwait(false);

                camResponse = CameraActivationResponse.FromJSon(response);
                _currentStreamingCamId = camResponse.UnitId;
            }
            else
            {
                _currentStreamingCamId = Guid.Empty;
            }
            return camResponse;
        }

        /// <summary>
        /// Update the feed of the registered camera with he specified image
        /// </summary>
        /// <param name="image">The image to use for the feed/param>
        /// <returns>Returns a task that completes when the image has been sent to the server</returns>
        public async Task UpdateCameraImageAsync(byte[] image)
        {
            // This must follow RegisterCameraFeedAsync(true) and the stream opening. Until then it
            // throws.
            if (_cameraStream == null)
            {
                throw new Exception("Camera not activated");
            }
            try
            {
                await _cameraSemaphore.WaitAsync();
                // Each frame is written as its length followed by its bytes. The semaphore stops
                // two concurrent calls from interleaving a length with another frame's bytes.
                await _cameraStream.WriteAsync(image.Length, _cameraToken.Token).ConfigureAwait(false);
                await _cameraStream.WriteAsync(image, 0, image.Length, _cameraToken.Token).ConfigureAwait(false);
            }
            finally
            {
                _cameraSemaphore.Release();
            }
        }

        /// <summary>
        /// Create a task monitoring asynchronously a query for live updates of the results
        /// </summary>
        /// <param name="debounce">The time to wait before starting the server request after a fact (stops if another event occur, default is 500 ms)</param>
        /// <param name="maxDebouce">The maximum time before merging multiple event together (Default is 10 000 ms)</param>
        /// <param name="downloadMask">The download mask of the query.</param>
        /// <returns>The task representing the monitoring</returns>
        public override IEntityCacheTask BuildEntityMonitor(int debounce = 1000, int maxDebouce = 10000, FieldList downloadMask = null)
        {
            FieldList desiredFields = new FieldList(DefaultFields);
            if (downloadMask != null)
            {
                desiredFields.AddField(downloadMask.ToArray());
            }
            IEntityCacheTask monitor = base.BuildEntityMonitor(debounce, maxDebouce, desiredFields);
            // Disposed monitors are pruned on every call, so the list only holds live monitors
            // plus the new one. Services build theirs from several threads at sign-on, so the add
            // and the prune are one step that one thread at a time takes.
            lock (_monitorTaskLock)
            {
                _monitorTask.Add(monitor);
                _monitorTask = _monitorTask.Where(x => !x.IsDisposed).ToList();
            }
            return monitor;
        }

        /// <summary>
        /// Gets the entities of the database with a <see cref="IEntityQuery"/>
        /// </summary>
        /// <typeparam name="T"> Type of the queried Entity. It must inherits from <see cref="Entity"/>. </typeparam>
        /// <param name="query">Query to execute. It is the entityType </param>
        /// <param name="token">Token used for the cancellation of the task</param>
        /// <returns> A Task returning a List of Entities </returns>
        public override Task<List<T>> GetEntitiesAsync<T>(IEntityQuery query, CancellationToken? token = null)
        {
            FieldList downloadedField = new FieldList(DefaultFields);
            // An empty field list gets the defaults. A "*" list is left alone because it already
            // asks for everything. Otherwise any missing default fields are added without
            // duplicates.
            if (query.Fields.Count == 0)
            {
                ((EntityQuery)query).SetFields(downloadedField);
            }
            else if (!query.Fields.Contains("*"))
            {
                foreach (string fieldName in downloadedField.Fields)
                {
                    if (!query.Fields.Contains(fieldName))
                        query.Fields.Add(fieldName);
                }
            }
            return base.GetEntitiesAsync<T>(query, token);
        }
        #endregion
        #region Configuration Methods
        /// <summary>
        /// When the application goes into the background, we should suspend it on the server
        /// </summary>
        public async Task<IRestResponse> SuspendApplicationAsync()
        {
            var response = await Rest.ExecuteRequestAsync("/Mobile/SuspendApplication", "POST", string.Empty).ConfigureAwait(false);
            // The client only logs off after the server accepts the suspension.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                await LogoffAsync().ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>
        /// Works without a logged-on client. It builds its own connection from the given url, token
        /// and registration info, with the same mobile headers a normal connection uses.
        /// </summary>
        public static Task<IRestResponse> PushOfflineGpsPositionAsync(string url, Guid applicationId, MobileRegistrationInfo info, string authorizationToken, double latitude, double longitude, double altitude, double speed, double heading)
        {
            RestConnection con = new RestConnection(url, authorizationToken);

            JObject jPayload = new JObject
            {
                {"latitude", latitude},
                {"longitude",longitude},
                {"altitude", altitude},
                {"speed", speed},
                {"heading", heading}
            };
            con.AddAdditionalHeader("MobileUniqueDeviceIdHeader", info.UniqueDeviceId, true);
            con.AddAdditionalHeader("MobileMachineNameHeader", info.DeviceName, true);
            con.AddAdditionalHeader("MobileApplicationVersionHeader", Globals.MobileVersion.ToString(4), true);
            return con.ExecuteRequestAsync($"/v2/Entities/{applicationId.ToString()}", "PUT", jPayload.ToString());
        }

        /// <summary>
        /// Called when logon success is confirmed
        /// </summary>
        /// <param name="logonState">The state we called logon with (maybe call the super method with the correct state)</param>
        public virtual async Task AfterLogonOperationAsync(LogonState logonState, CancellationToken? token)
        {
            // The device must be registered before anything else here, because the ids it sets and
            // the session depend on it. If it throws, nothing below runs and the logon state
            // change is not raised.
            await RegisterMobileDeviceAsync(token).ConfigureAwait(false);

            //Get the current user
            UserManager um = await GetAsync<UserManager>();

            ICurrentUserInfo userInfo = await um.DelegatedUserInfoAsync(Rest.AuthorizationHeader).ConfigureAwait(false);
            LoggedUserId = userInfo.UserGuid;
            LoggedUserName = userInfo.UserName;
            DirectoryId = userInfo.DirectoryGuid;
            SystemConfigurationEntity systemConfig = await GetEntityAsync<SystemConfigurationEntity>(Guids.SystemConfiguration, new[] { "PasswordExpiryNotificationPeriod" }).ConfigureAwait(false);
            PasswordExpiryNotificationPeriod = systemConfig.PasswordExpiryNotificationPeriod;
            ServerInformation = await GetAsync<MobileServiceInfo>().ConfigureAwait(false);
            SecurityCenterVersion = ServerInformation.SecurityCenterVersion;

            // LoadRoleConfigAsync throws, failing the logon, while no role configuration could be
            // read.
            await LoadRoleConfigAsync().ConfigureAwait(false);
            FeatureManager.LoadFeatures(RoleConfig.Features);
            // Push registration is fire-and-forget and logs its own failures, so a push error
            // never blocks the logon.
            RegisterPushNotificationsAsync().FireAndForget();

            //Enable Ping timer for every connection requests.
            _pingTimer?.Change((int)PingDelay.TotalMilliseconds, Timeout.Infinite);

            // The ping timer is one-shot: it fires once after PingDelay, and OnPingRequested
            // re-arms it.
            await RenewTokenAsync().ConfigureAwait(false);

            // This calls the base class directly. The override below ignores LoggedOn, and on
            // ReloggedOn it would run this method again and loop.
            await base.FireLogonStateChangedAsync(new LogonStateChangedArgs(logonState)).ConfigureAwait(false);

        }

        #region Server
        /// <summary>
        /// Resolves the load balancing resolution info for a server about to login.
        /// </summary>
        /// <param name="logonInfo">The logon information.</param>
        /// <returns>The server resolution information to use for further calls.</returns>
        private async Task<LoadBalancingResolutionInfo> GetLoadBalancingResolutionInfo(LogonInfo logonInfo, CancellationToken cancelToken)
        {
            // This follows the same cancel-then-replace pattern as LogonAsync, so a probe and a
            // logon cannot run resolutions at the same time.
            if (_loadBalanceToken != null)
            {
                _loadBalanceToken.Cancel();
                _loadBalanceToken = null;
            }

            _loadBalanceToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
            LastLoadBalancedServerUsed = string.Empty;

            LoadBalancingResolutionInfo bestServerResolutionInfo = await ResolveBestServer(logonInfo.Directory, logonInfo.GetKnownLoadBalancedServers(), TimeToWaitBeforeLoadBalancingResolution, PreventRedirection, _loadBalanceToken.Token);

            _loadBalanceToken.Dispose();
            _loadBalanceToken = null;
            return bestServerResolutionInfo;
        }

        internal async Task<LoadBalancingResolutionInfo> ResolveBestServer(string url, IReadOnlyList<string> knownLoadBalancedServers, TimeSpan loadBalancingDelay, bool preventRedirection, CancellationToken cancelToken)
        {
            LoadBalancingResolutionInfo loadBalancingResolution = null;
            SemaphoreSlim semaphore = new SemaphoreSlim(1);
            _loadBalancedServers.Clear();
            if (!preventRedirection)
            {
                List<ServerLoadBalancingData> servers = await GetLoadBalancingServersAsync(url, knownLoadBalancedServers, cancelToken).ConfigureAwait(false);
                bool hasLoadBalancedServer = servers.Exists(server => server.IsLoadBalancedServer);
                bool mainServerContacted = servers.Exists(server => !server.IsLoadBalancedServer);
                if (hasLoadBalancedServer)
                {
                    CancellationTokenSource loadBalancedToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
                    int bestScore = int.MaxValue;
                    bool firstServerResponded = false;
                    List<Task> getLoadTasks = new List<Task>();
                    foreach (var server in servers)
                    {
                        foreach (var address in server.Addresses)
                        {
                            if (AcceptOnlyDnsNameServer)
                            {
                                try
                                {
                                    Uri uri = new Uri(address);
                                     if (uri.HostNameType != UriHostNameType.Dns)
                                     {
                                         DiagnosticManager.TraceLocal("Debug", "MobileClient", "Skipping redirection to " + address, "Mobile is configured to use dns named server only, ensure servers are configured with dns named public addresses.");
                                         continue;
                                     }
                                }
                                catch (Exception ex)
                                {
                                    DiagnosticManager.TraceLocal("Warning", "MobileClient", "Skipping redirection to " + address + ", Unable to get a valid URI to test against a hostname", ex);
                                    continue;
                                }
                            }

                            // Cool method to ensure we don't throw a cancellation exception when one of the tasks is cancelled
                            getLoadTasks.Add(GetLoadOnServerAsync(address, cancelToken).ContinueWith(async scoreTask =>
                            {
                                if (!scoreTask.IsCanceled && !scoreTask.IsFaulted)
                                {
                                    try
                                    {
                                        // The semaphore serializes updates to bestScore and
                                        // loadBalancingResolution, because the continuations run
                                        // concurrently on the thread pool.
                                        await semaphore.WaitAsync().ConfigureAwait(false);
                                        ServerInfo serverInfo = await scoreTask.ConfigureAwait(false);
                                        // A lower load wins. With loads 40 and 25, the server
                                        // reporting 25 is kept. If two loads are equal, the first
                                        // to answer wins.
                                        if (serverInfo.Load < bestScore)
                                        {
                                            loadBalancingResolution = new LoadBalancingResolutionInfo(address, serverInfo.CertificateThumbprint, server.IsLoadBalancedServer, mainServerContacted);
                                            bestScore = serverInfo.Load;
                                        }

                                        // The first reply starts the grace window. Servers that
                                        // answer within loadBalancingDelay after the first reply
                                        // still compete, and later ones are dropped when
                                        // loadBalancedToken cancels.
                                        if (!firstServerResponded)
                                        {
                                            loadBalancedToken.CancelAfter(loadBalancingDelay);
                                        }
                                        firstServerResponded = true;
                                    }
                                    finally
                                    {
                                        semaphore.Release();
                                    }
                                }
                            }, loadBalancedToken.Token).Unwrap());
                        }
                    }

                    try
                    {
                        // The list holds the unwrapped scoring tasks, so WhenAll returns only
                        // after every scoring lambda has finished writing its result.
                        await Task.WhenAll(getLoadTasks).ConfigureAwait(false);
                    }
                    catch (TaskCanceledException)
                    {
                        // ignore
                    }
                }
            }

            // This fallback covers three cases: redirection is prevented, no load balanced server
            // was listed, or none answered within the window. It queries the original url directly
            // and marks the main server as contacted. An exception here reaches the caller.
            if (loadBalancingResolution == null)
            {
                // If something happened, fall back to plain vanilla connection.
                // To not get a load score, reduce a little the log to avoid unnecessary errors
                TraceLocal("Trying to connect to " + url, null);
                ServerInfo serverInfo = await GetLoadOnServerAsync(url, cancelToken).ConfigureAwait(false);
                loadBalancingResolution = new LoadBalancingResolutionInfo(url, serverInfo.CertificateThumbprint, false, true);
            }

            return loadBalancingResolution;
        }

        /// <summary>
        /// Get the server load
        /// </summary>
        /// <param name="url">The server to poll</param>
        /// <param name="cancelToken">The cancellation token tog et out of the call (force refresh)</param>
        /// <returns>The async task</returns>
        protected async Task<ServerInfo> GetLoadOnServerAsync(string url, CancellationToken cancelToken)
        {
            try
            {
                using (MobileRestConnection con = (MobileRestConnection)BuildRestConnection(url, null, null, null))
                {
                    con.CertificateValidationCallback = OnRestConnectionCertificateValidationRequested;
                    IRestResponse response = await con.ExecuteRequestAsync("/serverInfo", "GET", null, cancelToken).ConfigureAwait(false);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return ServerInfo.FromResponse(response);
                    }
                    throw new RestResponseException(response);
                }
            }
            catch (Exception ex)
            {
                TraceLocal("Error while fetching load on server " + url, ex);
                throw;
            }
        }

        /// <summary>
        /// Method to retrieve the load balance servers.
        /// </summary>
        /// <param name="url">The initial url to contact.</param>
        /// <param name="knownLoadBalancedServers">The list of known already load balanced servers. Used when the url is not available during load balance selection phase.</param>
        /// <param name="cancelToken">The cancellation token.</param>
        /// <returns>The list of load balanced servers with <see cref="ServerLoadBalancingData.Load"/> set to <see cref="LoadValue.NotDefined"/></returns>
        private async Task<List<ServerLoadBalancingData>> GetLoadBalancingServersAsync(string url, IReadOnlyList<string> knownLoadBalancedServers, CancellationToken cancelToken, int attempt = 1)
        {
            Exception exception = null;

            List<string> serversToTry = new List<string>(knownLoadBalancedServers);
            // always try the home server first
            serversToTry.Insert(0, url);

            bool firstTry = true;
            // With attempt 1 this gives 3 seconds; with attempt 6, 18 is capped to 15.
            TimeSpan retryTimeSpan = TimeSpan.FromSeconds(Math.Min(BaseGetLoadBalancingServersRetryTimeInSeconds * attempt, MaxGetLoadBalancingServersRetryTimeInSeconds));
            CancellationTokenSource first30SecondToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
            foreach (string serverUrl in serversToTry)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                // Each server gets its own time window that is linked to the caller's token. Only
                // the last source stays in first30SecondToken, so the retry check below looks at
                // the last server tried.
                first30SecondToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
                first30SecondToken.CancelAfter(retryTimeSpan);

                try
                {
                    using (MobileRestConnection con = (MobileRestConnection)BuildRestConnection(serverUrl, null, null, null))
                    {
                        con.CertificateValidationCallback = OnRestConnectionCertificateValidationRequested;
                        TraceLocal("Trying to connect to " + serverUrl, null);
                        IRestResponse response = await con.ExecuteRequestAsync("/serverInfo/addresses", "GET", null, first30SecondToken.Token).ConfigureAwait(false);
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            List<ServerLoadBalancingData> servers = new List<ServerLoadBalancingData>();
                            foreach (JToken jToken in response.Get().SelectJArrayToken("Servers"))
                            {
                                ServerLoadBalancingData serverData = ServerLoadBalancingData.FromJToken(jToken);
                                // we cannot know for sure which servers are load balanced servers until the very first call to the server
                                // since the first server could be the "master" server.
                                serverData.IsLoadBalancedServer = !firstTry || servers.Count > 0;
                                servers.Add(serverData);
                            }

                            var filteredServers = servers.Where(item => item.IsLoadBalancedServer);
                            _loadBalancedServers.Clear();
                            foreach (ServerLoadBalancingData item in filteredServers)
                            {
                                _loadBalancedServers.AddRange(item.Addresses);
                            }
                            return servers;
                        }

                        // If we got cancelled, we have to bubble this up and cancel the login process.
                        if (!cancelToken.IsCancellationRequested)
                        {
                            throw new RestResponseException(response);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!cancelToken.IsCancellationRequested)
                    {
                        TraceLocal("Error while fetching load balancing server addresses", ex);
                        if (serverUrl.Equals(url))
                        {
                            RestResponseException rex = ex as RestResponseException;
                            if (rex?.Response?.StatusCode == HttpStatusCode.NotFound || rex?.Response?.StatusCode == HttpStatusCode.ServiceUnavailable)
                            {
                                // Not found - Status code 404 or service unavailable - Status code 503. Those errors mean something went wrong before we got
                                // the response from the server. Either it's a DNS issue, or someone is blocking our port or something in between, or the url is not a metro.
                                // So we simulate a timeout exception that will be understood upstream by "CoreDeviceLogonManager" as such so we'll quit the process of connecting.
                                ex = new TimeoutException();
                            }
                            exception = ex;
                        }
                    }
                }
                firstTry = false;
            }

            // This retries when the home server timed out or when the last per-server token
            // expired. Each retry raises the per-server window by 3 seconds up to 15 (attempt 1
            // waits 3 s, attempt 4 waits 12 s, attempt 5 and later wait 15 s). Retries only stop
            // through cancelToken or a non-timeout failure from the home server.
            if (exception is TimeoutException || first30SecondToken.IsCancellationRequested)
            {
                // Retry if we timed out but the first token hasn't cancel yet
                await Task.Delay(retryTimeSpan, cancelToken).ConfigureAwait(false);
                return await GetLoadBalancingServersAsync(url, knownLoadBalancedServers, cancelToken, attempt + 1).ConfigureAwait(false);
            }
            else
                throw exception;
        }

        /// <summary>
        /// Trace an error locally, using the most relevant message of the exception
        /// </summary>
        /// <param name="title">The title of the trace</param>
        /// <param name="ex">The exception, if any</param>
        private void TraceLocal(string title, Exception ex)
        {
            string message = ex?.Message;
            RestResponseException restException = ex as RestResponseException;
            if (restException != null)
            {
                message = ((RestResponse)restException.Response).ExtractErrorMessage();
                if (restException.InnerException != null)
                {
                    message = restException.InnerException.Message;
                }
            }
            DiagnosticManager.TraceLocal("Error", "MobileClient", title, message);
        }
        #endregion
        #region Mobile
        private async Task RegisterMobileDeviceAsync(CancellationToken? token)
        {
            JObject registrationData = null;
            MobileRestConnection mobileRestConnection = Rest as MobileRestConnection;
            AsyncManualResetEvent resetEvent = new AsyncManualResetEvent();

            Action<JObject> eventHandler = jPayload =>
            {
                registrationData = jPayload;
                resetEvent.Set();
            };
            mobileRestConnection.MobileRegistered += eventHandler;
            string payload = JsonConvert.SerializeObject(RegistrationInfo);

            // The reply comes back through the MobileRegistered event, not through this call's
            // result. The handler is attached before the invoke so that a fast reply is not
            // missed. The handler is never detached, so every later registration on this
            // connection adds another one.
            Rest.StreamerInvokeAsync("RegisterMobileDevice", payload).FireAndForget();

            if (token.HasValue)
            {
                await resetEvent.WaitAsync(token.Value).ConfigureAwait(false);
            }
            else
            {
                await resetEvent.WaitAsync().ConfigureAwait(false);
            }

            // registrationData stays null only if the event passes a null payload. A cancelled
            // token makes WaitAsync throw before this point instead.
            if (registrationData == null)
            {
                // Timout on server-side reply
                throw new TimeoutException();
            }

            MobileApplicationId = registrationData.SelectGuidToken("ApplicationId").Value;
            MobileRoleId = registrationData.SelectGuidToken("RoleId").Value;
            MobileRoleServerId = registrationData.SelectGuidToken("ServerId").Value;
            RegistrationFailReason = registrationData.SelectStringToken("RegistrationFailReason");

            // An empty application id means the server refused the registration. An
            // InvalidCredentials refusal that carries a serialized response is rethrown as a
            // RestResponseException so the caller sees the server's own error. Any other refusal
            // becomes a generic exception.
            if (MobileApplicationId == Guid.Empty)
            {
                if (RegistrationFailReason == "InvalidCredentials")
                {
                    string registrationFailResponse = registrationData.SelectStringToken("RegistrationFailResponse");
                    if (!string.IsNullOrEmpty(registrationFailResponse))
                    {
                        var failResponse = RestResponse.FromJson(JObject.Parse(registrationFailResponse));
                        throw new RestResponseException(failResponse);
                    }
                }

                throw new Exception("RegistrationError: " + RegistrationFailReason);
            }
        }

        private async Task LoadRoleConfigAsync()
        {
            try
            {
                IRestResponse response = await Rest.ExecuteRequestAsync("/Mobile/roleConfig", "GET", "").ConfigureAwait(false);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    RoleConfig = RestParameter.BuildParam<MobileConfig>(response.Body);

                    // Missing components of the role version would fail this constructor. Such
                    // errors are only traced by the catch below.
                    MobileVersion = new System.Version(RoleConfig.Version.Major, RoleConfig.Version.Minor, RoleConfig.Version.Build, RoleConfig.Version.Revision);

                    List<KeyValueParam> advancedSettings = RoleConfig.AdvancedSettings;
                    _advancedSettings.Clear();
                    if (advancedSettings != null)
                    {
                        foreach (KeyValueParam customFeature in advancedSettings)
                        {
                            // Keys are lower-cased and only the first occurrence is kept, so
                            // settings that differ only by case or are repeated keep their first
                            // value. Empty or null keys are skipped.
                            string key = customFeature.Key?.ToLowerInvariant();
                            if (!string.IsNullOrEmpty(key) && !_advancedSettings.ContainsKey(key))
                            {
                                _advancedSettings.Add(key, customFeature.Value);
                            }
                        }
                    }

                    LoadSessionTimeoutSettings();
                }
                else
                {
                    throw new RestResponseException(response);
                }
            }
            catch (Exception e)
            {
                await DiagnosticManager.SendTraceAsync("Error", "Mobile", DebugAppName + " - Unable to load advanced settings", e.ToString()).ConfigureAwait(false);
                if (RoleConfig == null)
                {
                    throw;
                }
            }
        }

        private void LoadSessionTimeoutSettings()
        {
            // A SessionTimeoutOverride advanced setting takes priority over the role's
            // TokenDuration, which is given in milliseconds.
            if (AdvancedSettings.TryGetValue<TimeSpan>("SessionTimeoutOverride", out var sessionTimeoutOverride))
            {
                TokenValidity = sessionTimeoutOverride;
            }
            else
            {
                TokenValidity = TimeSpan.FromMilliseconds(RoleConfig.TokenDuration);
            }
        }

        #endregion
        #region PushNotifications
        /// <summary>
        /// Register pending push notification id
        /// </summary>
        private async Task RegisterPushNotificationsAsync()
        {
            PushNotificationRegistration pendingRegistration = (PushNotificationManager as PushNotificationsManager)?.PendingRegistration;
            if (pendingRegistration != null)
            {
                try
                {
                    await PushNotificationManager.RegisterNotificationHandleAsync(pendingRegistration).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    DiagnosticManager.TraceLocal("Warning", "MobileClient", "Error while registering for push notifications", ex);
                }
            }
        }
        #endregion
        #endregion

        #region Report Activity Trail
        /// <summary>
        /// Sends a new activity trail for a generated report.
        /// </summary>
        private System.Threading.Tasks.Task SendReportActivityTrailAsync(string payload)
        {
            SystemConfigurationEntity.NewActivityTrail activityTrail = new SystemConfigurationEntity.NewActivityTrail();
            activityTrail.ActivityType = KnownActivityTypes.GenerateReport;
            activityTrail.AppType = "MobileClient";
            activityTrail.ImpactedEntity = LoggedUserId;
            activityTrail.Initiator = LoggedUserId;
            activityTrail.MachineName = RegistrationInfo.DeviceName;
            activityTrail.TemplateId = -1;
            activityTrail.Parameters = new List<IActivityTrailParameter> { new SystemConfigurationEntity.ActivityTrailParameter() { Value = payload, KeepCurrentFormat = false } };
            SystemConfigurationEntity config = CreateLocalEntity<SystemConfigurationEntity>(Guids.SystemConfiguration);
            return config.SendActivityTrailsAsync(activityTrail);
        }

        #endregion
        #region Monitor Connection Method
        /// <summary>
        /// Build a rest connection based on the Mobile-specific rest connection
        /// </summary>
        /// <param name="url">The url to connect</param>
        /// <param name="username">The username</param>
        /// <param name="password">The password</param>
        /// <param name="authToken">The token if we already have one</param>
        /// <returns>The mobile rest connection</returns>
        protected override RestConnection BuildRestConnection(string url, string username, string password, string authToken)
        {
            // The same mobile headers and certificate callback are put on every connection. This
            // includes the short-lived ones used only for server probing.
            url = ValidateUrl(url);
            MobileRestConnection con;
            if (!string.IsNullOrEmpty(username))
            {
                con = new MobileRestConnection(this, StreamerType, url, username, password);
            }
            else
            {
                con = new MobileRestConnection(this, StreamerType, url, authToken);
            }

            // Retry settings are copied from the current connection so new connections behave the
            // same way.
            if (Rest != null)
            {
                con.RetryCount = Rest.RetryCount;
                con.RetryDelay = Rest.RetryDelay;
            }

            con.MobileUniqueDeviceId = RegistrationInfo.UniqueDeviceId;
            con.ConnectionForceDropped += OnConnectionForceDropped;
            con.AddAdditionalHeader("MobileUniqueDeviceIdHeader", RegistrationInfo.UniqueDeviceId, true);
            con.AddAdditionalHeader("MobileMachineNameHeader", RegistrationInfo.DeviceName, true);
            con.AddAdditionalHeader("MobileApplicationVersionHeader", Globals.MobileVersion.ToString(4), true);
            con.CertificateValidationCallback = OnRestConnectionCertificateValidationRequested;

            SignalRStreamer streamer = con.Streamer as SignalRStreamer;
            // With WebSocket disabled, SignalR only uses server-sent events and long polling.
            // These go through an HttpClient that validates certificates against the current Rest
            // server url.
            if (DisableSignalRWebSocket && streamer != null)
            {
                Func<HttpRequestMessage, X509Certificate2, X509Chain, System.Net.Security.SslPolicyErrors, bool> HttpClientCallBack = (sender, cert, chain, errors) =>
                {
                    if (Rest == null)// should never happen
                        return false;

                    return OnRestConnectionCertificateValidationRequested(Rest.RestServerUrl, new CertificateValidationData(new X509Certificate2(cert), chain, errors));
                };
                SignalRHttpClient client = new SignalRHttpClient(HttpClientCallBack);

                //Set Server Sent Events and Long polling as our SignalR transport methods
                AutoTransport SignalRTransport = new AutoTransport(client, new List<IClientTransport>{ 
                    new ServerSentEventsTransport(client),
                    new LongPollingTransport(client)
                });
                streamer.OverrideDefaultSignalRTransport(SignalRTransport);
            }

            return con;
        }

        /// <summary>
        /// When the logon state is changed, we must ensure we
        /// call AfterlogonOperation before the user can call the DelegatedUserInfo method
        /// </summary>
        /// <param name="args">Information about the logon state including the previous state</param>
        protected override async Task FireLogonStateChangedAsync(LogonStateChangedArgs args)
        {
            try
            {
                // A relog has to redo all the after-logon work before listeners are told. If that
                // work fails, the connection is dropped and listeners only ever see LoggedOff.
                if (args.State == LogonState.ReloggedOn)
                {
                    try
                    {
                        await AfterLogonOperationAsync(LogonState.ReloggedOn, null/*token*/).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        DiagnosticManager.TraceLocal("Error", DebugAppName, "AfterLogonOpeartion failed while logon state changed to ReloggedOn", ex);
                        await DropConnectionAsync().ConfigureAwait(false);
                        await base.FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggedOff)).ConfigureAwait(false);
                    }
                }
                else if (args.State != LogonState.LoggedOn)
                {
                    if (args.State == LogonState.LoggedOff)
                    {
                        // The ping is stopped on logoff so that VerifyConnection is not invoked on
                        // a dead connection.
                        _pingTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    await base.FireLogonStateChangedAsync(args).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                DiagnosticManager.TraceLocal("Error", DebugAppName, "LogonStateChanged operation failed", ex);
            }

        }

        protected override bool NeedSendActivityReport(BaseReport query)
        {
            return query is BookmarkReport;
        }

        /// <summary>
        /// Generate the report log information to SC
        /// </summary>
        /// <param name="query">User query</param>
        /// <param name="results">results</param>
        protected override async Task HandleActityReportAsync(BaseReport query, List<ReportResult> results)
        {
            if (query is BookmarkReport)
            {
                int rowCount = 0;
                var bookmarkReport = (query as BookmarkReport);
                foreach (ReportResult result in results)
                {
                    // The cast assumes every result is a BookmarkReportResult; any other type
                    // would make subResult null and throw. Only the last result's event count is
                    // kept, not the sum.
                    var subResult = result as BookmarkReportResult;
                    rowCount = subResult.Events.Count;
                }
                StringBuilder sb = new StringBuilder();
                string reportText = await ResourceTask.GetResourceAsync(this, 900, "Report", "").ConfigureAwait(false);
                string bookmarkText = await ResourceTask.GetResourceAsync(this, 2555, "Bookmarks", "").ConfigureAwait(false);
                sb.Append(reportText + ": " + bookmarkText + ", ");
                string userText = await ResourceTask.GetResourceAsync(this, 2062, "User", "").ConfigureAwait(false);
                sb.Append(userText + ": " + LoggedUserName + ", ");
                string dateText = await ResourceTask.GetResourceAsync(this, 1821, "Date", "").ConfigureAwait(false);
                sb.Append(dateText + ": " + DateTime.Now + ", ");
                string queryResultText = await ResourceTask.GetResourceAsync(this, 3845, "Number of query result", "").ConfigureAwait(false);
                sb.Append($"{queryResultText}: {rowCount}, ");
                List<Guid> entityIds = new List<Guid>();
                entityIds.AddRange(bookmarkReport.Areas);
                entityIds.AddRange(bookmarkReport.Cameras);
                if (entityIds.Count > 0)
                {
                    int count = 0;
                    StringBuilder entityNames = new StringBuilder();
                    List<Lantedor.Sdk.Rest.Client.Client.Model.Entity> entities =
                        await GetEntitiesAsync<Lantedor.Sdk.Rest.Client.Client.Model.Entity>(entityIds, new[]
                        {
                            "Name"
                        }).ConfigureAwait(false);
                    foreach (Lantedor.Sdk.Rest.Client.Client.Model.Entity entity in entities)
                    {
                        count++;
                        // At most five entity names are listed. When a sixth exists, "..." is
                        // written instead and the loop stops.
                        if (count > 5)
                        {
                            entityNames.Append("..., ");
                            break;
                        }

                        entityNames.Append(entity.Name + ", ");
                    }

                    string cameraText =
                        await ResourceTask.GetResourceAsync(this, 8268, "Cameras", "").ConfigureAwait(false);
                    sb.Append(cameraText + ": " + entityNames + " ");
                }

                string rangeText = await ResourceTask.GetResourceAsync(this, 685, "Time range", "").ConfigureAwait(false);

                string fromTo = await ResourceTask.GetResourceAsync(this, 7329, "From {0} to {1}", "").ConfigureAwait(false);

                // A missing bound defaults to the current time. Both bounds are shown in local
                // time.
                DateTime start = query.TimeStart.HasValue ? query.TimeStart.Value : DateTime.UtcNow;
                DateTime end = query.TimeEnd.HasValue ? query.TimeEnd.Value : DateTime.UtcNow;

                fromTo = string.Format(fromTo, start.ToLocalTime().ToString(), end.ToLocalTime().ToString());

                // The combined text is used as a format string, so a brace inside a resource or
                // date text would make AppendFormat throw.
                sb.AppendFormat(rangeText + ": " + fromTo);

                await SendReportActivityTrailAsync(sb.ToString()).ConfigureAwait(false);
            }
        }

        protected override Task<IRestResponse> ExecuteQueryAsync(IEntityQuery query, CancellationToken? token = null)
        {
            //For current user, we have a method for queries
            if (query.Guids.Count == 1 && query.Guids[0] == LoggedUserId)
            {
                StringBuilder sb = new StringBuilder();
                ((EntityQuery) query).BuildQuery(ref sb);
                string newPath = sb.ToString();
                return Rest.ExecuteRequestAsync(newPath, "GET", null, token);
            }

            return base.ExecuteQueryAsync(query, token);
        }
        #endregion

        #region Periodic Connection Check
        /// <summary>
        /// Handles the ping timer event that we'll use to check if connection is still valid.
        /// </summary>
        /// <param name="state"></param>
        private async void OnPingRequested(object state)
        {
            // Pauses the timer
            _pingTimer?.Change(Timeout.Infinite, Timeout.Infinite);

            try
            {
                // This should call MobileHubServer.VerifyConnection and we don't really wait for results.
                await Rest.StreamerInvokeAsync<JObject>("VerifyConnection").ConfigureAwait(false);
            }
            catch (Exception e)
            {
                DiagnosticManager.TraceLocal("Information", DebugAppName, "Ping sent error", e);
            }
            finally
            {
                // Resumes the timer
                _pingTimer?.Change((int)PingDelay.TotalMilliseconds, Timeout.Infinite);
            }
            
        }
        #endregion
        /// <summary>
        /// In some cases, we will have to force drop the current connection
        /// This event will be called on this type of event, this way we can cleanup our state
        /// </summary>
        /// <param name="tryToReconnect">Specifies if we should try to reconnect to the server since we lost the connection for no good reason</param>
        protected virtual void OnConnectionForceDropped(bool tryToReconnect)
        {
            // This runs on the thread pool so the connection raising the event is not blocked. If
            // reconnecting or logging off fails, listeners are still told the client is logged
            // off.
            Task.Run(async () =>
            {
                try
                {
                    if (tryToReconnect)
                    {
                        await ScheduleReconnectionAsync().ConfigureAwait(false);
                        DiagnosticManager.TraceLocal("Information", DebugAppName, "Connection dropped, rescheduling connection", string.Empty);
                    }
                    else
                    {
                        await LogoffAsync().ConfigureAwait(false);
                        await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggedOff)).ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                    await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggedOff)).ConfigureAwait(false);
                }
            });
        }
        /// <summary>
        /// Update the local image with the image received from the main application
        /// </summary>
        /// <returns>Completes when we need to stop updating the image</returns>
        private async Task UpdateCameraImageTask()
        {
            // Restarting cancels any previous stream's wait before replacing the token source.
            if (_cameraToken != null)
            {
                _cameraToken.Cancel();
            }

            _cameraToken = new CancellationTokenSource();

            AsyncManualResetEvent cameraActive = new AsyncManualResetEvent();

            HttpWebRequest request = await Rest.BuildRequestAsync("/Mobile/videopushstream", "POST", null);
            // An infinite timeout and unbuffered chunked writes keep the upload open for as long
            // as the camera is active, and frames are sent as they are written.
            request.Timeout = -1;
            request.AllowWriteStreamBuffering = false;
            request.AllowReadStreamBuffering = false;
            request.ContentType = "application/octet-stream";
            request.SendChunked = true;
            Stream stream = await request.GetRequestStreamAsync();
            AsyncStreamWriter cameraStream = new AsyncStreamWriter(stream);
            _cameraStream = cameraStream;
            // The token is cancelled only by deactivation or by a new activation. That ends the
            // wait: the stream is closed, which ends the upload, and the server's answer is read.
            await cameraActive.WaitAsync(_cameraToken.Token).ContinueWith(task => { }).ConfigureAwait(false);

            if (_cameraStream == cameraStream)
            {
                _cameraStream = null;
            }
            cameraStream.Dispose();
            (await request.GetResponseAsync().ConfigureAwait(false)).Dispose();
        }
    }
}
