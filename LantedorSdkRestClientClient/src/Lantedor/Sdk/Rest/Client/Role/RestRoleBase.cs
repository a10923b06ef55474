/*
 * Runs a role service that hosts plugins against a REST client. It logs the role on, loads and
 * starts service plugins found in supplied assemblies, keeps the role's configuration and feature
 * list cached and written back, and fans requests out to the role's agents on other servers. A
 * derived class calls the protected StartPluginAsync, which generates keys, loads plugins and
 * triggers CheckRoleStatusAsync. That check connects through ConnectRoleAsync and LogonAsync, then
 * schedules itself again after ReconnectToRoleDelay, forming a periodic health loop. Logon state
 * events, token renewal failures and start failures feed IsAvailable, service diagnostics and the
 * RequestRestart event, while certificate thumbprints, the config cache and the activity-trail
 * buffer are each guarded by their own SemaphoreSlim.
 */
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Queries;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Numerics;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Role
{
    /// <summary>
    /// U is the configuration type parsed from the role's ConfigToolData and written back through
    /// its ToString; the hosted plugins are typed on the same U.
    /// </summary>
    public abstract class RestRoleBase<U> : IService<U>, IDisposable where U : Config.RestRoleConfigToolData, new()
    {
        /// <summary>
        /// Last known state of one diagnostic context, kept in _currentDiagnostics so
        /// SetServiceDiagnosticAsync can tell whether anything changed before sending.
        /// </summary>
        protected class DiagnosticEntry
        {
            public string Context { get; set; }
            public string Message { get; set; }
            public string Details { get; set; }
            public bool IsWarning { get; set; }
            /// <summary>
            /// Set when the entry is created and reset only when IsWarning flips, so it marks when
            /// the current warning state began.
            /// </summary>
            public DateTime Timestamp { get; set; } = DateTime.UtcNow;

            public DiagnosticEntry(string context, string message, string details, bool isWarning)
            {
                Context = context;
                Message = message;
                Details = details;
                IsWarning = isWarning;
            }
        }


        #region props

        /// <summary>
        /// Builds a new list on each read, so callers get a snapshot they can enumerate while
        /// ServicePlugins changes.
        /// </summary>
        public List<IServicePlugin<U>> Plugins => ServicePlugins.Values.ToList();
        public string RoleName
        {
            get; set;
        }
        public string DebugRoleName
        {
            get; set;
        }

        public Guid RoleInstanceId
        {
            get; set;
        }

        public Guid ServerId
        {
            get; set;
        }

        public Guid ApplicationId
        {
            get; private set;
        }

        public Guid PluginTypeId
        {
            get; private set;
        }

        public ISecurityCenterClient RoleClient
        {
            get; protected set;
        }

        public Guid RoleTypeId
        {
            get; protected set;
        }

        /// <summary>
        /// Consecutive failed status checks tolerated; CheckRoleStatusAsync raises RequestRestart
        /// once the failure count exceeds this, so with 3 that happens on the fourth failure in a
        /// row.
        /// </summary>
        public int MaxStartAttempt { get; set; } = 3;

        /// <summary>
        /// Milliseconds CheckRoleStatusAsync waits before triggering itself again.
        /// </summary>
        public int ReconnectToRoleDelay { get; set; } = 15000;

        public string MainProxyUrl { get; private set; }

        /// <summary>
        /// Starts as the token passed to StartPluginAsync and is replaced by the header from each
        /// TokenApplied event, so a later logon in ConnectRoleAsync uses the newest token.
        /// </summary>
        public string RoleAuthToken { get; private set; }

        /// <summary>
        /// Null until StartPluginAsync generates the RSA key pair.
        /// </summary>
        public string PrivateKey { get { return _privateKey; } }

        public bool IsAvailable
        {
            get
            {
                return _available;
            }
            set
            {
                // Logs only on real transitions, so the periodic status check setting the same
                // value again stays quiet.
                if (value != _available)
                {
                    _available = value;
                    // The logging task is discarded, so the setter neither waits for logging nor
                    // sees its failures.
                    _ = _logger.LogEventAsync($"Role available {_available}\r\n", "");
                }
            }
        }

        public Logger Logger { get { return _logger; } }

        /// <summary>
        /// Keyed by diagnostic context; all access in this class locks on the dictionary itself.
        /// </summary>
        protected Dictionary<string, DiagnosticEntry> _currentDiagnostics = new Dictionary<string, DiagnosticEntry>();

        /// <summary>
        /// Raised on a 401 during token renewal, after too many renewal failures, or after too many
        /// failed status checks; this class only raises it and leaves the restart to subscribers.
        /// </summary>
        public event EventHandler RequestRestart;

        /// <summary>
        /// Refreshed from the delegated user info each time the client reaches LoggedOn or
        /// ReloggedOn.
        /// </summary>
        public ICurrentUserInfo CurrentUserInfo { get; private set; }

        #endregion

        #region private

        protected string _publicKey = null;
        protected string _privateKey = null;
        /// <summary>
        /// Thumbprint given at start; RefreshAllServerCertificatesAsync always keeps it in the
        /// accepted list.
        /// </summary>
        protected string _serverCertThumbprint;
        /// <summary>
        /// Added to the accepted list on refresh only when a derived class has set it.
        /// </summary>
        protected string _localCertThumbprint = null;
        /// <summary>
        /// Read by ValidateServerCertificate and replaced by RefreshAllServerCertificatesAsync,
        /// both while holding _certSemaphore.
        /// </summary>
        protected List<string> _acceptedCertThumbprints = new List<string>();
        protected SemaphoreSlim _certSemaphore = new SemaphoreSlim(1, 1);

        private bool _available = false;
        private int _startRoleFailureCount = 0;

        protected IEntityCacheTask _cacheTask = null;

        /// <summary>
        /// Serializes reads and writes of _cacheConfig. SemaphoreSlim is not re-entrant, so code
        /// holding it must not call GetCurrentRoleConfigAsync or UpdateRoleConfigAsync, or it waits
        /// forever.
        /// </summary>
        private SemaphoreSlim _cacheConfigSemaphore = new SemaphoreSlim(1, 1);
        private U _cacheConfig = default(U);

        /// <summary>
        /// Activity trails waiting for the next TriggerBuffedUpdates flush, guarded by
        /// _semaphoreBuffer.
        /// </summary>
        private List<INewActivityTrail> _buffedActivityTrails = new List<INewActivityTrail>();
        private SemaphoreSlim _semaphoreBuffer = new SemaphoreSlim(1);

        private Debouncer _debouncerCheckRoleStatus;
        private Debouncer _debouncerRefreshCertificate;
        private Debouncer _debouncerUpdate;

        /// <summary>
        /// With 4, the fifth renewal failure since the last applied token requests a restart;
        /// OnRoleClientTokenApplied resets the count.
        /// </summary>
        private const int MaxTokenRenewFail = 4;
        private int _tokenRenewFailedCount = 0;
        /// <summary>
        /// Set by StartProcessMonitoring; when that process exits, this one exits too.
        /// </summary>
        protected Process _monitoredProcess = null;

        /// <summary>
        /// Keyed by each plugin's Id and filled by StartPluginAsync from the plugin assemblies.
        /// </summary>
        protected Dictionary<Guid, IServicePlugin<U>> ServicePlugins
        {
            get; private set;
        } = new Dictionary<Guid, IServicePlugin<U>>();
        public List<Assembly> PluginAssemblies
        {
            get; private set;
        } = new List<Assembly>();

        protected Logger _logger;
        #endregion

        /// <summary>
        /// Uses the generic REST plugin role type.
        /// </summary>
        public RestRoleBase(Guid pluginTypeID) : this(pluginTypeID, RoleGlobals.RestPluginRoleId)
        {
        }

        public RestRoleBase(Guid pluginTypeID, Guid roleTypeId)
        {
            // Replaces the process-wide ServicePointManager callback, so every connection checked
            // through it in this process must present an accepted thumbprint; a missing
            // certificate is rejected.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
            {
                if (cert != null)
                {
                    var cert2 = new X509Certificate2(cert);
                    return ValidateServerCertificate(sender, cert2, chain, errors);
                }
                return false;
            };

            PluginTypeId = pluginTypeID;
            RoleTypeId = roleTypeId;
            // BuildRoleClient is virtual and runs inside this constructor, so an override executes
            // before the derived constructor body.
            RoleClient = BuildRoleClient();
            ((IRestConnectionService)RoleClient).AddAdditionalHeader("DedicatedSessionId", Guid.Empty.ToString(), true);
            // The client's own validation requests go to the same thumbprint check as the global
            // callback.
            RoleClient.CertificateValidationRequested += (sender, e) =>
            {
                e.IsValid = ValidateServerCertificate(sender, e.CertificateValidatationData.Certificate, e.CertificateValidatationData.Chain, e.CertificateValidatationData.Errors);
            };
            // These handlers drive the token bookkeeping, logon-state reactions and restart
            // requests further down.
            RoleClient.TokenApplied += OnRoleClientTokenApplied;
            RoleClient.LogonStateChanged += OnLogonStateChanged;
            RoleClient.TokenRenewFailed += OnTokenRenewFailed;
            // Created after RoleClient because the logger is built on the client.
            _logger = new Logger(RoleClient, this);


            // Entity cache behind every role, server and config lookup here; ConnectRoleAsync
            // resets it after each fresh logon.
            _cacheTask = RoleClient.BuildEntityMonitor(1000, 10000);

            // Each debouncer wraps one background job: the status loop, the certificate refresh
            // and the buffered-update flush, the last one also given 3000.
            _debouncerCheckRoleStatus = new Debouncer(true, async () => { await CheckRoleStatusAsync().ConfigureAwait(false); });
            _debouncerRefreshCertificate = new Debouncer(true, async () => { await RefreshAllServerCertificatesAsync().ConfigureAwait(false); });
            _debouncerUpdate = new Debouncer(true, async () => { await TriggerBuffedUpdates().ConfigureAwait(false); }, 3000);

        }

        /// <summary>
        /// Start entry called by the host; the protected overload taking plugin assemblies holds
        /// the shared startup steps.
        /// </summary>
        public abstract Task StartPluginAsync(Guid roleInstanceId, Guid serverId, string restUrl, string token, string certThumbprint);

        /// <summary>
        /// Handles a request on this agent; the fan-out methods call it for the local server with
        /// the Service guid as source user and ApplicationId as source application.
        /// </summary>
        public abstract Task<string> ExecuteRequestAsync(JObject request, Guid sourceUserId, Guid sourceApplicationId);

        #region public methodes

        /// <summary>
        /// Blocks on each plugin's DisposeAsync in turn, then clears the plugins and drops
        /// RoleClient; afterwards CheckRoleStatusAsync and TriggerBuffedUpdates return at once
        /// because RoleClient is null.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var plugin in Plugins)
            {
                plugin.DisposeAsync().GetAwaiter().GetResult();
            }
            ServicePlugins.Clear();
            if (RoleClient != null)
            {
                RoleClient.TokenApplied -= OnRoleClientTokenApplied;
                RoleClient.Dispose();
                RoleClient = null;
            }
        }

        /// <summary>
        /// Override to supply another client; it is called from the constructor.
        /// </summary>
        public virtual ISecurityCenterClient BuildRoleClient()
        {
            return new SecurityCenterClient();
        }

        /// <summary>
        /// Throws KeyNotFoundException when no plugin has the id and InvalidCastException when that
        /// plugin is not a T.
        /// </summary>
        public T GetServicePlugin<T>(Guid id)
        {
            T result = (T)(object)ServicePlugins[id];
            return result;
        }

        public async Task<IServerEntity> GetCurrentServerAsync()
        {
            // Cached lookup of this agent's server entity by ServerId.
            var result = await _cacheTask.GetEntityAsync<Client.Model.ServerEntity>(ServerId, true);
            return result;
        }


        /// <summary>
        /// Parses the role's ConfigToolData into U once and returns that same instance until a role
        /// change clears _cacheConfig, so all callers share, and can mutate, one object.
        /// </summary>
        public async Task<U> GetCurrentRoleConfigAsync()
        {
            try
            {
                await _cacheConfigSemaphore.WaitAsync().ConfigureAwait(false);
                if (_cacheConfig != null)
                {
                    return _cacheConfig;
                }
                var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);
                IPluginRoleConfig restRoleConfig = await role.GetPluginRoleConfigAsync().ConfigureAwait(false);
                _cacheConfig = CodeGeneration.RestParameter.BuildParam<U>(restRoleConfig.ConfigToolData);
                // Runs while the semaphore is held; an override must not call methods that take
                // _cacheConfigSemaphore.
                await OnCacheConfigUpdatedAsync(_cacheConfig);
                return _cacheConfig;
            }
            finally
            {
                _cacheConfigSemaphore.Release();
            }
        }


        /// <summary>
        /// Writes the string form of newConfig into the role and saves it; the cache is replaced
        /// only after UpdateAsync returns without throwing.
        /// </summary>
        public async Task UpdateRoleConfigAsync(U newConfig)
        {
            try
            {
                await _cacheConfigSemaphore.WaitAsync().ConfigureAwait(false);
                var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);
                IPluginRoleConfig restRoleConfig = await role.GetPluginRoleConfigAsync().ConfigureAwait(false);
                restRoleConfig.ConfigToolData = newConfig.ToString();
                await RoleClient.UpdateAsync(role).ConfigureAwait(false);
                _cacheConfig = newConfig;
                await OnCacheConfigUpdatedAsync(_cacheConfig);
            }
            finally
            {
                _cacheConfigSemaphore.Release();
            }
        }

        protected virtual Task OnCacheConfigUpdatedAsync(U config)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Cached fetch of this role entity typed as T.
        /// </summary>
        public Task<T> GetCurrentRoleAsync<T>() where T : class, IEntity
        {
            return _cacheTask.GetEntityAsync<T>(RoleInstanceId, true);
        }

        /// <summary>
        /// This agent is main when the role's assigned Server equals ServerId.
        /// </summary>
        public async Task<bool> IsMainAsync()
        {
            var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);
            return role.Server == ServerId;
        }

        /// <summary>
        /// Gets the application ID of the Main Agent in a failover configuration, Guid.Empty if not found
        /// </summary>
        /// <returns></returns>
        public async Task<Guid> GetMainAgentApplicationIdAsync()
        {
            var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);
            var servers = await role.GetRoleAgentApplicationsAsync().ConfigureAwait(false);
            foreach (var server in servers)
            {
                // Matches the agent application running on the role's assigned server.
                if (server.ServerId == role.Server)
                {
                    return server.AppId;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Accepts only thumbprints in _acceptedCertThumbprints. An unknown certificate is rejected
        /// now but triggers a refresh, so a new server's certificate can pass on a later attempt
        /// once RefreshAllServerCertificatesAsync has loaded it.
        /// </summary>
        public virtual bool ValidateServerCertificate(object sender, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            try
            {
                // Synchronous wait, since the certificate callbacks calling this are synchronous.
                _certSemaphore.Wait();
                if (_acceptedCertThumbprints.Contains(certificate.Thumbprint))
                {
                    return true;
                }
            }
            finally
            {
                _certSemaphore.Release();
            }
            _debouncerRefreshCertificate.Trigger();
            return false;
        }

        public virtual void FireRequestRestart()
        {
            RequestRestart?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing and completes at once while the client is missing or not logged on.
        /// </summary>
        public virtual Task SendDiagnosticAsync(string context, string message, string details, bool isWarning)
        {
            if (RoleClient != null && RoleClient.IsLoggedOn)
            {
                // An entity built locally from the id is enough to post the diagnostic without
                // fetching the role.
                var role = RoleClient.CreateLocalEntity<Client.Model.RoleEntity>(RoleInstanceId);
                return role.SendDiagnosticAsync(context, message, details, isWarning);
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// False when the feature is absent from the config or present but disabled.
        /// </summary>
        public async Task<bool> IsFeatureEnabledAsync(Guid featureId)
        {
            U config = await GetCurrentRoleConfigAsync().ConfigureAwait(false);
            return config.Features.Exists(item => item.Descriptor.Id == featureId && item.Enabled);
        }

        /// <summary>
        /// Only the main agent writes the feature list; other agents return without change.
        /// </summary>
        public async Task RegisterFeaturesAsync(List<FeatureDescriptor> featureDescriptors)
        {
            if (await IsMainAsync().ConfigureAwait(false))
            {
                // Fetched before taking the semaphore because GetCurrentRoleConfigAsync takes it
                // itself; it returns the cached instance, so the edits below change the cache
                // directly.
                U config = await GetCurrentRoleConfigAsync().ConfigureAwait(false);
                await _cacheConfigSemaphore.WaitAsync().ConfigureAwait(false);
                try
                {
                    // Update list of features
                    foreach (var featureDescriptor in featureDescriptors)
                    {
                        // Check if feature already exists
                        var existingDescriptor = config.Features.FirstOrDefault(item => item.Descriptor.Id == featureDescriptor.Id);

                        // If feature does not exist in config, add it and refresh role. Otherwise, update existing descriptor (for tool tips)
                        if (existingDescriptor != null)
                        {
                            // Update descriptor for tooltips
                            existingDescriptor.Descriptor = featureDescriptor;
                            // An existing visible feature stays visible; a hidden one takes the
                            // descriptor's GeneralAvailability.
                            if (!existingDescriptor.IsVisible)
                            {
                                // For now, base IsVisible on GA availability
                                existingDescriptor.IsVisible = featureDescriptor.GeneralAvailability;
                            }
                        }
                        else
                        {
                            // A new feature starts enabled per EnabledByDefault and visible per
                            // GeneralAvailability.
                            Feature newFeature = new Feature(featureDescriptor)
                            {
                                Enabled = featureDescriptor.EnabledByDefault,
                                IsVisible = featureDescriptor.GeneralAvailability
                            };
                            config.Features.Add(newFeature);
                        }
                    }

                    // The role config is fetched again, overwritten with the whole serialized
                    // config and saved.
                    var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);
                    IPluginRoleConfig restRoleConfig = await role.GetPluginRoleConfigAsync().ConfigureAwait(false);
                    restRoleConfig.ConfigToolData = config.ToString();
                    await RoleClient.UpdateAsync(role).ConfigureAwait(false);
                    _cacheConfig = config;
                }
                finally
                {
                    _cacheConfigSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Main agent only: removes every feature whose descriptor id is listed, ignores ids not
        /// present, and saves the config.
        /// </summary>
        public async Task UnregisterFeaturesAsync(List<Guid> featureIds)
        {
            if (await IsMainAsync().ConfigureAwait(false))
            {
                U config = await GetCurrentRoleConfigAsync().ConfigureAwait(false);
                await _cacheConfigSemaphore.WaitAsync().ConfigureAwait(false);
                try
                {
                    // Remove feature subscriptions in config
                    config.Features.RemoveAll(feature => featureIds.Contains(feature.Descriptor.Id));

                    var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);
                    IPluginRoleConfig restRoleConfig = await role.GetPluginRoleConfigAsync().ConfigureAwait(false);
                    restRoleConfig.ConfigToolData = config.ToString();
                    await RoleClient.UpdateAsync(role).ConfigureAwait(false);
                    _cacheConfig = config;
                }
                finally
                {
                    _cacheConfigSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Only buffers the trail and returns; TriggerBuffedUpdates sends it later together with
        /// others in one transaction.
        /// </summary>
        public async Task SendActivityTrailAsync(INewActivityTrail actity)
        {
            try
            {
                await _semaphoreBuffer.WaitAsync().ConfigureAwait(false);
                _buffedActivityTrails.Add(actity);
            }
            finally
            {
                _semaphoreBuffer.Release();
            }
            _debouncerUpdate.Trigger();
        }

        /// <summary>
        /// Lets plugins ask for a flush so their FillBufferedUpdateAsync contributions are sent.
        /// </summary>
        public void TriggerBuffedUpdateRequest()
        {
            _debouncerUpdate.Trigger();
        }

        /// <summary>
        /// Sends the request to every agent of the role and returns each answer keyed by server id.
        /// Remote agents are called concurrently, while this agent's request runs inline through
        /// ExecuteRequestAsync. Failed or cancelled remote calls are only logged and leave no
        /// entry, so the result can hold fewer entries than agents.
        /// </summary>
        public async Task<Dictionary<Guid, string>> SendRequestAllAgents(JObject request, CancellationToken token)
        {
            Dictionary<Guid, string> result = new Dictionary<Guid, string>();
            var role = await GetCurrentRoleAsync<Client.Model.PluginRoleEntity>();
            var servers = await role.GetRoleAgentApplicationsAsync();
            List<Task> tasks = new List<Task>();
            foreach (var server in servers)
            {
                if (server.ServerId != ServerId)
                {
                    var appEntity = RoleClient.CreateLocalEntity<Client.Model.ApplicationEntity>(server.AppId);
                    // The continuation itself completes normally even when the send faults or is
                    // cancelled, so Task.WhenAll below does not throw for remote failures.
                    var task = appEntity.SendRequestAsync<JObject>(request, token).ContinueWith(x =>
                     {
                         if (x.IsFaulted)
                         {
                             _ = Logger.LogErrorAsync($"SendRequestAllAgents {server.AppId}", x.Exception.Message + "\r\n\r\n" + x.Exception.StackTrace + "\r\n", "SendRequestAllAgents");
                         }
                         else if (x.IsCanceled)
                         {
                             _ = Logger.LogErrorAsync($"SendRequestAllAgents {server.AppId}", "Cancelled", "SendRequestAllAgents");
                         }
                         else
                         {
                             // Continuations can run in parallel on pool threads, so writes to the
                             // shared dictionary are locked.
                             lock (result)
                             {
                                 // Remote answers are stored as indented JSON text; the local
                                 // answer is stored as returned.
                                 result.Add(server.ServerId, JsonConvert.SerializeObject(x.Result, Newtonsoft.Json.Formatting.Indented));
                             }
                         }
                     });
                    tasks.Add(task);
                }
                else
                {
                    var output = await ExecuteRequestAsync(request, Client.Enumerations.Guids.Service, ApplicationId);
                    lock (result)
                    {
                        result.Add(server.ServerId, output);
                    }
                }
            }

            await Task.WhenAll(tasks);
            return result;
        }

        /// <summary>
        /// Sends a separate request per server id. Guid.Empty or this agent's ServerId runs
        /// locally; ids with no agent application in the role are skipped with no entry and no log.
        /// </summary>
        public async Task<Dictionary<Guid, string>> SendRequestsAllAgentsAsync(Dictionary<Guid, JObject> requests, CancellationToken token)
        {
            Dictionary<Guid, string> result = new Dictionary<Guid, string>();
            var role = await GetCurrentRoleAsync<Client.Model.PluginRoleEntity>();
            var servers = await role.GetRoleAgentApplicationsAsync();
            List<Task> tasks = new List<Task>();
            // Iterating Keys and then calling TryGetValue always finds the value while the
            // dictionary is not modified.
            foreach (var server in requests.Keys)
            {
                if (requests.TryGetValue(server, out var request))
                {
                    if (server != ServerId && server != Guid.Empty)
                    {
                        // get the applicationId from the server
                        var roleAgentApp = servers.FirstOrDefault(item => item.ServerId == server);
                        if (roleAgentApp != null)
                        {
                            var appEntity = RoleClient.CreateLocalEntity<Client.Model.ApplicationEntity>(roleAgentApp.AppId);
                            var task = appEntity.SendRequestAsync<JObject>(request, token).ContinueWith(x =>
                            {
                                if (x.IsFaulted)
                                {
                                    _ = Logger.LogErrorAsync($"SendRequestAllAgents {roleAgentApp.AppId}", x.Exception.Message + "\r\n\r\n" + x.Exception.StackTrace + "\r\n", "SendRequestsAllAgentsAsync");
                                }
                                else if (x.IsCanceled)
                                {
                                    _ = Logger.LogErrorAsync($"SendRequestAllAgents {roleAgentApp.AppId}", "Cancelled", "SendRequestsAllAgentsAsync");
                                }
                                else
                                {
                                    lock (result)
                                    {
                                        result.Add(server, JsonConvert.SerializeObject(x.Result, Newtonsoft.Json.Formatting.Indented));
                                    }
                                }
                            });
                            tasks.Add(task);
                        }

                    }
                    else
                    {
                        // send to main agent....
                        var output = await ExecuteRequestAsync(request, Client.Enumerations.Guids.Service, ApplicationId);
                        lock (result)
                        {
                            result.Add(server, output);
                        }
                    }
                }
            }

            await Task.WhenAll(tasks);
            return result;
        }

        /// <summary>
        /// The local server runs the request directly; a remote server receives it wrapped in a
        /// FieldObject and its raw response string is returned; an unknown server yields an empty
        /// string.
        /// </summary>
        public async Task<string> SendRequestsToAgentAsync(JObject request, Guid serverId, CancellationToken token)
        {
            if (serverId == ServerId)
            {
                // send to local agent....
                return await ExecuteRequestAsync(request, Client.Enumerations.Guids.Service, ApplicationId).ConfigureAwait(false);
            }

            var role = await GetCurrentRoleAsync<Client.Model.PluginRoleEntity>();
            var servers = await role.GetRoleAgentApplicationsAsync();
            var roleAgentApp = servers.FirstOrDefault(item => item.ServerId == serverId);
            if (roleAgentApp != null)
            {
                var appEntity = RoleClient.CreateLocalEntity<Client.Model.ApplicationEntity>(roleAgentApp.AppId);
                var fo = new FieldObject();
                fo.LoadFields(request);        // format the request
                return await appEntity.SendRequestAsync(fo, token);
            }
            return "";
        }


        /// <summary>
        /// Broadcasts {"Id": status} to all agents and merges every answer into one indented JSON
        /// array. Each answer must parse as a JSON object; any exception is logged and an empty
        /// string is returned.
        /// </summary>
        public async Task<string> GetRequestAllAgentsAsync(string status, CancellationToken token)
        {
            try
            {
                JArray result = new JArray();
                JObject loadCommand = new JObject();
                loadCommand.Add("Id", status);
                var requestResult = await this.SendRequestAllAgents(loadCommand, token).ConfigureAwait(false);

                foreach (var entry in requestResult)
                {
                    result.Add(JObject.Parse(entry.Value));
                }

                var output = JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.Indented);
                result.Clear();
                return output;
            }
            catch (Exception e)
            {
                await _logger.LogErrorAsync(e, "GetRequestAllAgentsAsync").ConfigureAwait(false);
            }
            return String.Empty;
        }

        /// <summary>
        /// Records the diagnostic per context and sends it only when the context is new or its
        /// IsWarning flips. Example: (A, warning) sends; a second (A, warning) with new text
        /// updates Message and Details but returns unsent; then (A, not warning) resets Timestamp
        /// and sends.
        /// </summary>
        public async Task SetServiceDiagnosticAsync(string context, string message, string details, bool isWarning)
        {
            lock (_currentDiagnostics)
            {
                if (!_currentDiagnostics.TryGetValue(context, out var currentState))
                {
                    _currentDiagnostics.Add(context, new DiagnosticEntry(context, message, details, isWarning));
                }
                else
                {
                    currentState.Message = message;
                    currentState.Details = details;
                    if (currentState.IsWarning != isWarning)
                    {
                        currentState.Timestamp = DateTime.UtcNow;
                        currentState.IsWarning = isWarning;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Sent after leaving the lock, since a lock block cannot contain an await.
            await SendDiagnosticAsync(context, message, details, isWarning).ConfigureAwait(false);
        }

        /// <summary>
        /// Watches another process by id; GetProcessById throws when no such process is running,
        /// and on its exit the handler ends this process.
        /// </summary>
        public void StartProcessMonitoring(int processId)
        {
            _monitoredProcess = Process.GetProcessById(processId);
            _monitoredProcess.EnableRaisingEvents = true;
            _monitoredProcess.Exited += OnMonitoredProcessExited;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Every failure counts. A 401 response requests a restart at once; other failures request
        /// one only past MaxTokenRenewFail, and each further failure requests again until a token
        /// is applied.
        /// </summary>
        protected void OnTokenRenewFailed(object sender, Exception e)
        {
            _tokenRenewFailedCount++;
            if (e is RestResponseException responseException && responseException.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                FireRequestRestart();
                return;
            }
            if (_tokenRenewFailedCount > MaxTokenRenewFail)
            {
                FireRequestRestart();
            }
        }

        /// <summary>
        /// Shared startup: makes a fresh 2048-bit RSA pair, records ids, token and URL, accepts the
        /// given server thumbprint, sends the public key as a header, loads and initializes plugins
        /// in order, then triggers the first status check, which performs the logon.
        /// </summary>
        protected async Task StartPluginAsync(Guid roleInstanceId, Guid serverId, string restUrl, string token, string certThumbprint, List<Assembly> pluginAssemblies)
        {
            RSAHelper.GetKeys(2048, out _publicKey, out _privateKey);

            _serverCertThumbprint = certThumbprint;
            _acceptedCertThumbprints.Add(_serverCertThumbprint);
            RoleInstanceId = roleInstanceId;
            ServerId = serverId;
            RoleAuthToken = token;
            MainProxyUrl = restUrl;
            ((IRestConnectionService)RoleClient).AddAdditionalHeader("PublicKey", _publicKey, false);
            if (pluginAssemblies != null)
            {
                PluginAssemblies = new List<Assembly>(pluginAssemblies);
                foreach (var assembly in pluginAssemblies)
                {
                    try
                    {
                        // Each type carrying ServicePluginAttribute directly, not through
                        // inheritance, is created through its parameterless constructor.
                        foreach (var type in assembly.GetTypes())
                        {
                            var attribs = type.GetCustomAttributes(typeof(ServicePluginAttribute), false) as ServicePluginAttribute[];
                            if (attribs.Length > 0)
                            {
                                var serverPlugin = (IServicePlugin<U>)Activator.CreateInstance(type);
                                // A duplicate Id throws here; the catch logs it and skips the rest
                                // of this assembly's types, keeping those already added.
                                ServicePlugins.Add(serverPlugin.Id, serverPlugin);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure in one assembly is logged and the next assembly is still
                        // loaded.
                        await _logger.LogErrorAsync($"Error loading plugin {assembly.FullName}", e.ToString(), "StartPluginAsync").ConfigureAwait(false);
                    }
                }
            }

            foreach (var plugin in Plugins)
            {
                // Initialized before the status check so every plugin is ready to be started by
                // ConnectRoleAsync.
                await plugin.InitializeAsync(this).ConfigureAwait(false);
            }

            _debouncerCheckRoleStatus.Trigger();
        }

        /// <summary>
        /// Retries logon every 5 seconds until logged on or cancelled. After logon it renews the
        /// token, resolves ApplicationId and sets a streamer filter on the role so its changes are
        /// pushed. Cancellation is checked only at the top of the loop, so a pending delay runs out
        /// first.
        /// </summary>
        protected virtual async Task LogonAsync(Guid roleInstanceId, string restUrl, string token, CancellationToken cancelToken)
        {
            RoleInstanceId = roleInstanceId;
            while (!cancelToken.IsCancellationRequested)
            {
                try
                {
                    var result = await RoleClient.LogonAsync(new TokenLogonInfo(restUrl, token)).ConfigureAwait(false);
                    if (RoleClient.CurrentLogonState == LogonState.LoggedOn)
                    {
                        await RoleClient.RenewTokenAsync().ConfigureAwait(false);
                        await RetreiveApplicationIdAsync().ConfigureAwait(false);

                        // we set a filter to get notified of any modification to the role
                        EventFilter filter = new EventFilter();
                        filter.Entities.Add(RoleInstanceId);
                        await RoleClient.Rest.SetStreamerFilterAsync(filter).ConfigureAwait(false);
                        break;
                    }
                }
                catch (Exception e)
                {
                    await _logger.LogErrorAsync("RestRole LogonAsync Exception", e.ToString(), "LogonAsync");
                }
                await Task.Delay(5000).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Works only when the client is logged off, so on a periodic check a connected role skips
        /// it. Order: log on within 60 s, reset the entity cache, watch the role and server, start
        /// plugins, refresh certificates, run OnRoleConnectedAsync, then push features to plugins.
        /// </summary>
        protected virtual async Task ConnectRoleAsync()
        {
            if (RoleClient.CurrentLogonState == LogonState.LoggedOff)
            {
                using (CancellationTokenSource ct = new CancellationTokenSource(60000))
                {
                    await LogonAsync(RoleInstanceId, MainProxyUrl, RoleAuthToken, ct.Token).ConfigureAwait(false);
                }

                if (RoleClient.CurrentLogonState == LogonState.LoggedOff)
                {
                    // Throwing lets CheckRoleStatusAsync count the failure and set a warning
                    // diagnostic.
                    throw new Exception("ConnectRole Failed to logOn");
                }

                await _cacheTask.ResetAsync().ConfigureAwait(false);
                var role = await _cacheTask.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId, true).ConfigureAwait(false);

                // On a detected role change the cached config is cleared so the next
                // GetCurrentRoleConfigAsync parses it again; then plugins receive the new features
                // and the derived hook runs.
                await _cacheTask.DetectChangeAsync(role.Id, 2u, null, async (newEntity, oldEntity) =>
                {
                    try
                    {
                        await _cacheConfigSemaphore.WaitAsync().ConfigureAwait(false);
                        _cacheConfig = null; // reset cache and get new value on next query
                    }
                    finally
                    {
                        _cacheConfigSemaphore.Release();
                    }

                    await UpdateFeaturesConfigAsync().ConfigureAwait(false);
                    await OnRoleConfigUpdatedAsync().ConfigureAwait(false);
                }).ConfigureAwait(false);

                // Listen to any change on the server. In this case we monitor the server name only
                var server = await _cacheTask.GetEntityAsync<Client.Model.ServerEntity>(ServerId, true).ConfigureAwait(false);
                // Watches only the server's Name field, with no handler attached.
                await _cacheTask.DetectFieldChangeAsync(() => server.Name, null).ConfigureAwait(false);

                // Snapshot of the plugin list, since Plugins builds a new list on each read.
                var pluginsToStart = Plugins;

                foreach (var serverPlugin in Plugins)
                {
                    // Start failures are passed to the OnException handler, which logs them with
                    // the plugin type.
                    await serverPlugin.StartAsync().OnException(async (exception) =>
                    {
                        await _logger.LogErrorAsync($"plugin failed to start {serverPlugin.GetType()}", exception, "ConnectRoleAsync").ConfigureAwait(false);
                    }).ConfigureAwait(false);
                }

                // Starts any plugin present now that was not in the snapshot, such as one added to
                // ServicePlugins while the first loop ran.
                foreach (var serverPlugin in Plugins.Except(pluginsToStart))
                {
                    await serverPlugin.StartAsync().OnException(async (exception) =>
                    {
                        await _logger.LogErrorAsync($"plugin failed to start {serverPlugin.GetType()}", exception, "ConnectRoleAsync").ConfigureAwait(false);
                    }).ConfigureAwait(false);
                }

                // Done after logon because the server query needs a logged-on client.
                await RefreshAllServerCertificatesAsync().ConfigureAwait(false);
                await OnRoleConnectedAsync().ConfigureAwait(false);
                await UpdateFeaturesConfigAsync().ConfigureAwait(false);
            }
        }

        protected virtual Task OnRoleConnectedAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnRoleConfigUpdatedAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Periodic health check: connects if needed, asks each plugin for status, and sets
        /// IsAvailable true only when logged on and every required plugin is ready. An exception
        /// sets a warning diagnostic and counts a failure; more than MaxStartAttempt in a row
        /// request a restart. It then waits and triggers itself, looping until RoleClient is null.
        /// </summary>
        protected virtual async Task CheckRoleStatusAsync()
        {
            try
            {
                if (RoleClient == null)
                {
                    return;
                }

                await ConnectRoleAsync().ConfigureAwait(false);

                bool pluginAvailable = true;

                foreach (var serverPlugin in Plugins)
                {
                    await serverPlugin.CheckStatusAsync().ConfigureAwait(false);
                    if (serverPlugin.IsRequired && !serverPlugin.Ready)
                    {
                        pluginAvailable = false;
                    }
                }

                //---------------------------------------------------------
                // check if the role is available
                if (RoleClient.IsLoggedOn && pluginAvailable)
                {
                    IsAvailable = true;
                    _startRoleFailureCount = 0;
                }
                else
                {
                    IsAvailable = false;
                }

                // Clears the ready diagnostic; SetServiceDiagnosticAsync sends this only when the
                // previous state was a warning or the context is new.
                await SetServiceDiagnosticAsync("ServiceReadyDiagnostic", "", "", false).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Reporting has its own try so that a failure while reporting cannot stop the
                // rescheduling below.
                try
                {
                    IsAvailable = false;
                    // Localized message text, with the given fallback string.
                    var msg = await RoleClient.GetResourceAsync(14748, "Error during initialization").ConfigureAwait(false);
                    await SetServiceDiagnosticAsync("ServiceReadyDiagnostic", msg, e.ToString(), true).ConfigureAwait(false);

                    await _logger.LogErrorAsync(e, "CheckRoleStatusAsync").ConfigureAwait(false);
                    _startRoleFailureCount++;
                    if (_startRoleFailureCount > MaxStartAttempt)
                    {
                        await _logger.LogErrorAsync("Max reconnection attempts, restarting host\r\n", "", "CheckRoleStatusAsync").ConfigureAwait(false);
                        FireRequestRestart();
                    }
                }
                catch (Exception)
                {
                }
            }

            try
            {
                await Task.Delay(ReconnectToRoleDelay).ConfigureAwait(false); // wait before next checkRoleStatus
                _debouncerCheckRoleStatus?.Trigger();
            }
            catch (Exception)
            {
            }
        }

        protected virtual Task OnRestClientLogonStateChangedAsync(LogonStateChangedArgs e)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Packs embedded resources whose names contain htmlFolder into a zip, uploads it only when
        /// their combined hash changed, and sets the role icon from iconRes if the role has no
        /// custom icon yet.
        /// </summary>
        protected virtual async Task CreateUpdateConfigToolPackageAsync(Assembly resourceAssembly, string htmlFolder, string startPage, string iconRes)
        {
            string pattern = htmlFolder;
            MemoryStream ms = new MemoryStream();
            BigInteger hash = 0;

            var role = await RoleClient.GetEntityAsync<Client.Model.PluginRoleEntity>(RoleInstanceId).ConfigureAwait(false);
            IPluginRoleConfig restRoleConfig = await role.GetPluginRoleConfigAsync().ConfigureAwait(false);
            var htmlFolders = new List<string>() { "css.", "lib.", "directives." };

            // leaveOpen is true so ms can still be read after the archive is disposed.
            ZipArchive zipArchive = new ZipArchive(ms, ZipArchiveMode.Create, true);

            string[] resources = resourceAssembly.GetManifestResourceNames();
            foreach (var res in resources)
            {
                // The zip entry name is whatever follows the first match of htmlFolder.
                int index = res.IndexOf(pattern, 0);
                if (index != -1)
                {
                    string file = res.Substring(index + pattern.Length);
                    foreach (var folder in htmlFolders)
                    {
                        if (file.StartsWith(folder))
                        {
                            // Turns the folder dot into a slash, e.g. css.site.css becomes
                            // css/site.css; Replace changes every occurrence of the prefix in the
                            // name.
                            file = file.Replace(folder, folder.Replace(".", "/"));
                        }
                    }
                    var entry = zipArchive.CreateEntry(file);
                    using (var entryStream = entry.Open())
                    {
                        var projectFile = resourceAssembly.GetManifestResourceStream(res);
                        await projectFile.CopyToAsync(entryStream);
                        // Rewound after the copy so the hash reads the whole resource.
                        projectFile.Position = 0;
                        // Per-file hashes are added, so the total does not depend on resource
                        // order.
                        hash += ComputeHash(projectFile);
                        projectFile.Close();
                    }
                }
            }

            // Disposing writes the zip's central directory; it must happen before ms.ToArray or
            // the archive would be incomplete.
            zipArchive.Dispose();

            await CreateUpdateConfigToolPackageAsync(hash, Convert.ToBase64String(ms.ToArray()), startPage).ConfigureAwait(false);

            if (role.CustomIconId == Guid.Empty && !string.IsNullOrEmpty(iconRes))
            {
                var icon = GetImageString(resourceAssembly, iconRes);
                var newIcon = await role.GetCustomIconAsync().ConfigureAwait(false);
                newIcon.DataSmall = icon;
                await RoleClient.UpdateAsync(role).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Compares hash with the stored ConfigToolHtmlZipMd5, kept as the decimal text of a
        /// BigInteger. If a package exists and the hash differs, the old cached file is deleted and
        /// a new one uploaded; with no package it uploads directly; an equal hash does nothing.
        /// </summary>
        protected async Task CreateUpdateConfigToolPackageAsync(BigInteger hash, string zipData, string startPage)
        {
            bool needToUpload = false;
            var role = RoleClient.CreateLocalEntity<Client.Model.PluginRoleEntity>(RoleInstanceId);
            IPluginRoleConfig roleConfig = await role.GetPluginRoleConfigAsync().ConfigureAwait(false);
            var zipPackage = roleConfig.ConfigToolHtmlZip;
            var zipPackageMd5 = roleConfig.ConfigToolHtmlZipMd5;

            if (zipPackage != Guid.Empty)
            {
                BigInteger zipHash = BigInteger.Parse(zipPackageMd5);
                if (zipHash != hash)
                {
                    needToUpload = true;
                    // use HTTP DELETE method to remove old file
                    await RoleClient.Rest.ExecuteRequestAsync($"v2/Entities/{RoleInstanceId}/FilesCache/{zipPackage}", "DELETE", null).ConfigureAwait(false);
                }
            }
            else
            {
                needToUpload = true;
            }

            if (needToUpload)
            {
                JObject body = new JObject();
                body.Add("data", zipData);

                // we upload to the server cache the zip file, the server will return us the point the location.
                var response = await RoleClient.Rest.ExecuteRequestAsync($"v2/Entities/{RoleInstanceId}/FilesCache", "POST", body.ToString()).ConfigureAwait(false);
                // The id the server assigns to the cached file is stored in the config together
                // with the start page and hash.
                Guid newFileIdId = response.GetFieldFromResponse<Guid>("id");


                roleConfig.ConfigToolHtml = startPage;
                roleConfig.ConfigToolHtmlZip = newFileIdId;
                roleConfig.ConfigToolHtmlZipMd5 = hash.ToString();

                await RoleClient.UpdateAsync(role).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// MD5 of the stream from its current position, read as a BigInteger; the 16 bytes are
        /// taken as little-endian two's complement, so the result can be negative.
        /// </summary>
        protected BigInteger ComputeHash(Stream ms)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();

                byte[] data = md5.ComputeHash(ms);

                return new BigInteger(data);
            }
        }

        /// <summary>
        /// Finds the first resource whose lowercase name contains the path with slashes turned into
        /// dots, e.g. img/Icon.png matches names containing img.icon.png, and returns its bytes as
        /// base64; First throws when nothing matches.
        /// </summary>
        protected string GetImageString(Assembly resourceAssembly, string imageFile)
        {
            // List resources
            string pattern = imageFile.Replace("/", ".").ToLower();
            var resources = resourceAssembly.GetManifestResourceNames();
            var resName = resources.First(x => x.ToLower().Contains(pattern));
            var projectFile = resourceAssembly.GetManifestResourceStream(resName);

            using (var memoryStream = new MemoryStream())
            {
                projectFile.CopyTo(memoryStream);
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Rebuilds the accepted thumbprints from the start thumbprint, the optional local one and,
        /// when logged on, every server's certificate; logged off, only the first two remain. The
        /// list is swapped under _certSemaphore so ValidateServerCertificate never sees it half
        /// built; if the query throws, the old list stays.
        /// </summary>
        protected virtual async Task RefreshAllServerCertificatesAsync()
        {
            var certs = new List<string>() { _serverCertThumbprint };
            if (_localCertThumbprint != null)
            {
                certs.Add(_localCertThumbprint);
            }
            // Added query to get all the certificates of all servers.
            var query = new ServerQuery();
            try
            {
                if (RoleClient.IsLoggedOn)
                {
                    var servers = await RoleClient.GetEntitiesAsync<Client.Model.ServerEntity>(query).ConfigureAwait(false);

                    foreach (Client.Model.ServerEntity item in servers)
                    {
                        if (!certs.Contains(item.ServerCertificateThumbprint))
                        {
                            certs.Add(item.ServerCertificateThumbprint);
                        }
                    }
                }

                // lock shared list
                try
                {
                    await _certSemaphore.WaitAsync().ConfigureAwait(false);
                    _acceptedCertThumbprints.Clear();
                    _acceptedCertThumbprints.AddRange(certs);
                }
                finally
                {
                    _certSemaphore.Release();
                }

            }
            catch (Exception e)
            {
                await _logger.LogErrorAsync(e, "RefreshAllServerCertificatesAsync").ConfigureAwait(false);
            }
        }
        #endregion

        #region main methods


        /// <summary>
        /// ApplicationId becomes this server's agent application in the role, or Guid.Empty when
        /// the role has none for ServerId.
        /// </summary>
        private async Task RetreiveApplicationIdAsync()
        {
            var role = RoleClient.CreateLocalEntity<Client.Model.PluginRoleEntity>(RoleInstanceId);
            var agentMap = await role.GetRoleAgentApplicationsAsync().ConfigureAwait(false);
            var agentInfo = agentMap.FirstOrDefault(x => x.ServerId == ServerId);
            if (agentInfo != null)
            {
                ApplicationId = agentInfo.AppId;
            }
            else
            {
                ApplicationId = Guid.Empty;
            }

        }

        /// <summary>
        /// Flushes buffered activity trails and each plugin's buffered updates as one transaction.
        /// The buffer lock is held while queuing, so new trails wait, and is released before the
        /// transaction executes. The buffer is cleared before execution, so a failed transaction is
        /// only logged.
        /// </summary>
        private async Task TriggerBuffedUpdates()
        {
            if (RoleClient == null)
            {
                return;
            }
            try
            {
                var config = RoleClient.CreateLocalEntity<Client.Model.SystemConfigurationEntity>(Client.Enumerations.Guids.SystemConfiguration);
                using (Transaction transaction = RoleClient.CreateTransaction())
                {
                    try
                    {
                        await _semaphoreBuffer.WaitAsync().ConfigureAwait(false);
                        foreach (var activity in _buffedActivityTrails)
                        {
                            // Per-item responses are ignored.
                            await transaction.QueueAsync(config.SendActivityTrailsAsync(activity), response =>
                            {
                                return Task.CompletedTask;
                            });
                        }
                        _buffedActivityTrails.Clear();

                        foreach (var plugin in Plugins)
                        {
                            await plugin.FillBufferedUpdateAsync(transaction).ConfigureAwait(false);
                        }
                    }
                    finally
                    {
                        _semaphoreBuffer.Release();
                    }
                    IRestTransactionResponse transResult = await transaction.ExecuteAsync(null).ConfigureAwait(false);
                    // A non-OK status is logged; nothing is queued again.
                    if (transResult.StatusCode != HttpStatusCode.OK)
                    {
                        await _logger.LogErrorAsync($"Transaction failed {transResult.StatusCode}\r\n", "", "TriggerBuffedUpdates").ConfigureAwait(false);
                    }
                }
            }
            catch (Exception e)
            {
                await _logger.LogErrorAsync(e, "TriggerBuffedUpdates").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Gives each plugin, for every feature id it declares that exists in the config, the
        /// config and that feature; a plugin error is logged and the rest continue. FeaturesUpdated
        /// is then raised with the full feature list.
        /// </summary>
        private async Task UpdateFeaturesConfigAsync()
        {
            var config = await GetCurrentRoleConfigAsync().ConfigureAwait(false);

            foreach (var serverPlugin in Plugins)
            {
                foreach (var feature in serverPlugin.FeatureIds)
                {
                    var mobileFeature = config.Features.FirstOrDefault(item => item.Descriptor.Id == feature);
                    if (mobileFeature != null)
                    {
                        try
                        {
                            await serverPlugin.UpdateConfigurationAsync(config, mobileFeature).ConfigureAwait(false);
                        }
                        catch (Exception e)
                        {
                            await _logger.LogErrorAsync(e, "UpdateFeaturesConfigAsync").ConfigureAwait(false);
                        }
                    }
                }
            }

            FeaturesUpdated?.Invoke(this, new FeaturesUpdatedArgs(config.Features));
        }

        #endregion

        #region events

        public event EventHandler<FeaturesUpdatedArgs> FeaturesUpdated;
        /// <summary>
        /// A successful token resets the renewal failure count and stores the new auth header for
        /// later logons.
        /// </summary>
        private void OnRoleClientTokenApplied(object sender, UserTokenData e)
        {
            _tokenRenewFailedCount = 0;
            RoleAuthToken = e.GetAuthentificationHeader();
        }

        /// <summary>
        /// async void event handler, so failures inside are caught and also trigger a status check.
        /// LoggedOn and ReloggedOn refresh the user info and clear the ready diagnostic; LoggedOff
        /// marks the role unavailable, stops plugins, posts a warning and triggers a status check
        /// that logs on again; ReloggingOn does nothing. The derived hook runs last.
        /// </summary>
        private async void OnLogonStateChanged(object source, LogonStateChangedArgs e)
        {
            try
            {
                await _logger.LogEventAsync($"LogonStateChanged to {e.State}\r\n", "");
                if (e.State == LogonState.LoggedOn || e.State == LogonState.ReloggedOn)
                {
                    if (RoleClient != null && RoleClient.Rest != null)
                    {
                        UserManager userBase = await RoleClient.GetAsync<UserManager>();
                        CurrentUserInfo = await userBase.DelegatedUserInfoAsync(RoleClient.Rest.AuthorizationHeader).ConfigureAwait(false);
                    }
                    // Sent only when the ready diagnostic was a warning before or has not been
                    // recorded yet.
                    await SetServiceDiagnosticAsync("ServiceReadyDiagnostic", "", "", false).ConfigureAwait(false);
                }
                else if (e.State == LogonState.ReloggingOn)
                {
                    // don't do anything
                }
                else if (e.State == LogonState.LoggedOff)
                {
                    IsAvailable = false;

                    foreach (var serverPlugin in Plugins)
                    {
                        // Stop failures are logged without awaiting the logging task.
                        await serverPlugin.StopAsync().OnException(exception =>
                        {
                            _logger.LogErrorAsync($"Plugin failed to stop {serverPlugin.GetType()}", exception, "OnLogonStateChanged");
                        }).ConfigureAwait(false);
                    }

                    try
                    {
                        var msg = await RoleClient.GetResourceAsync(671, "Connection lost").ConfigureAwait(false);
                        await SetServiceDiagnosticAsync("ServiceReadyDiagnostic", msg, "", true).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }
                    // recheck if we are not available
                    _debouncerCheckRoleStatus.Trigger();
                }
                else
                {
                    await _logger.LogErrorAsync($"Unknown state {e.State}", "", "OnLogonStateChanged").ConfigureAwait(false);
                }
            }
            catch (Exception eMain)
            {
                // let the CheckStatus do the real work
                _debouncerCheckRoleStatus.Trigger();
                await _logger.LogErrorAsync(eMain, "OnLogonStateChanged").ConfigureAwait(false);
            }

            await OnRestClientLogonStateChangedAsync(e);
        }

        #endregion
        private void OnMonitoredProcessExited(object sender, EventArgs e)
        {
            // Ends this process with exit code -1 when the watched process exits.
            Environment.Exit(-1);
        }

        #region static

        /// <summary>
        /// Creates a role entity of type T on the server with the given name, server, role type and
        /// plugin subtype. Without config a default one with major version 1 is used;
        /// ExternalPlugin is set either way and the config is stored as the role's SpecificXml.
        /// </summary>
        public static async Task<T> CreateRoleAsync<T>(SecurityCenterClient client,
                                                       string roleName,
                                                       Guid roleTypeId,
                                                       Guid pluginTypeId,
                                                       Guid roleServerId,
                                                       bool external,
                                                       Client.Model.PluginRoleEntity.PluginRoleConfig config = null) where T : Client.Model.RoleEntity, new()
        {
            if (config == null)
            {
                // send a default config
                config = new Client.Model.PluginRoleEntity.PluginRoleConfig();
                config.InitializeAllFields();
                config.Version.Major = 1;
            }
            config.ExternalPlugin = external;
            T newRole = new T();
            newRole.Name = roleName;
            newRole.Server = roleServerId;
            newRole.RoleTypeId = roleTypeId;
            newRole.RoleSubType = pluginTypeId;
            newRole.SpecificXml = config.ToString();
            await client.CreateAsync(newRole).ConfigureAwait(false);
            return newRole;
        }

        /// <summary>
        /// Returns the id of the first REST plugin role whose RoleSubType equals pluginTypeId, or
        /// Guid.Empty; the query requests only the RoleSubType field.
        /// </summary>
        public static async Task<Guid> FindRoleAsync(SecurityCenterClient client, Guid pluginTypeId)
        {
            RoleQuery query = new RoleQuery();
            query.RoleTypeIds.Add(RoleGlobals.RestPluginRoleId);
            query.Fields.Add(nameof(Client.Model.RoleEntity.RoleSubType));
            var pluginsEntities = await client.GetEntitiesAsync<Client.Model.RoleEntity>(query).ConfigureAwait(false);
            foreach (var plugin in pluginsEntities)
            {
                if (plugin.RoleSubType == pluginTypeId)
                {
                    return plugin.Id;
                }
            }
            return Guid.Empty;
        }

        #endregion
    }
}
