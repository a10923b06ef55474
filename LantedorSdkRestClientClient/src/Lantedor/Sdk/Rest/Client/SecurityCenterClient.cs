/*
 * Logs on to a server and exposes its entities, reports, tokens and event stream through one
 * object. LogonAsync builds a RestConnection, hooks its four stream callbacks, waits for REST to
 * answer and optionally starts the streamer; a failed attempt disposes the connection through
 * DropConnectionAsync. Static tables built once from attributes, plus per-instance overrides,
 * decide which model class an entity's JSON becomes and which class an event becomes. The
 * _relogging flag, set only by ScheduleReconnectionAsync, changes the states LogonAsync reports so
 * a reconnection loop can reuse it. Token renewal chains one-shot timers that only act while the
 * connection they were armed for is still current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Sdk.Rest.Client.Queries;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client
{
    /// <summary>
    /// The client of the server. It logs on through a <see cref="RestConnection"/>, reads entities into the model class
    /// their EntityType names, runs reports, and turns what the event stream brings into events.
    /// </summary>
    public class SecurityCenterClient : ISecurityCenterClient, IDisposable
    {
        /// <summary>
        /// Shared by every instance and filled only by the static constructor. Keys ignore case, so
        /// the server's EntityType text matches in any casing.
        /// </summary>
        private static readonly Dictionary<string, Type> EntityClasses = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps each interface named by an EntityTypeAttribute to its class; when several
        /// attributes name the same interface, the one scanned last wins.
        /// </summary>
        private static readonly Dictionary<Type, Type> InterfaceClasses = new Dictionary<Type, Type>();
        private static readonly Dictionary<string, Type> EventClasses = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per-instance overrides from RegisterEntityTypeMapping. Every read and write takes a lock
        /// on it, so registrations may run while entities are being built on other threads.
        /// </summary>
        private readonly Dictionary<Type, Type> _entityTypeMapping = new Dictionary<Type, Type>();
        /// <summary>
        /// Used between reconnection attempts only when there is no connection or its RetryDelay is
        /// not positive.
        /// </summary>
        private static readonly TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(5);
        private DiagnosticManager _diagnosticManager;
        private LogonInfo _lastLogonInfo;
        /// <summary>
        /// Volatile because the reconnection loop sets it while LogoffAsync may clear it from
        /// another thread. While true, LogonAsync reports ReloggedOn on success and reports neither
        /// LoggingOn nor LoggedOff.
        /// </summary>
        private volatile bool _relogging;
        /// <summary>
        /// One-shot timer for the next token renewal; replaced by each renewal and disposed when
        /// the connection is dropped.
        /// </summary>
        private Timer _renewTokenTimer;

        static SecurityCenterClient()
        {
            foreach (var type in typeof(SecurityCenterClient).Assembly.GetTypes())
            {
                // Passing false reads only attributes declared on the type itself, so a derived
                // class does not register again under its base class's attributes.
                foreach (var attribute in type.GetCustomAttributes<EntityTypeAttribute>(false))
                {
                    // A kind read from another's route (an intrusion input among the devices) leaves
                    // the route to the class it derives from.
                    if (!EntityClasses.TryGetValue(attribute.EntityType, out Type known) || !attribute.ClassType.IsSubclassOf(known))
                        EntityClasses[attribute.EntityType] = attribute.ClassType;
                    // Worked example: classes A and B, where B derives from A, both claim the same
                    // EntityType. If A is scanned first, B is a subclass of the known A and is
                    // skipped; if B is first, A is not a subclass of B and replaces it. Either way
                    // A keeps the route, whatever the scan order.
                    InterfaceClasses[attribute.InterfaceType] = attribute.ClassType;
                }
                // The event class is the type carrying the attribute, keyed by its EventType text.
                foreach (var attribute in type.GetCustomAttributes<EventAttribute>(false))
                    EventClasses[attribute.EventType] = type;
            }
        }

        public SecurityCenterClient()
        {
            // The diagnostic manager keeps a reference back to this client.
            _diagnosticManager = new DiagnosticManager(this);
            // Copies the shared event table into this instance's factories, so RegisterEventType
            // can override an event class for this client alone.
            foreach (var pair in EventClasses)
                RegisterEventType(pair.Key, pair.Value);
            // Each type assignable to ActionBase except ActionBase itself is registered under its
            // short class name, so two such classes sharing a name in different namespaces leave
            // only the one found last.
            foreach (var type in typeof(ActionBase).Assembly.GetTypes().Where(x => typeof(ActionBase).IsAssignableFrom(x) && x != typeof(ActionBase)))
                RegisterActionType(type.Name, type);
        }

        /// <summary>The event class to read each event type into.</summary>
        protected Dictionary<string, Func<EventBase>> EventTypeMapping { get; } = new Dictionary<string, Func<EventBase>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>How to read each action type from its JSON.</summary>
        protected Dictionary<string, Func<JObject, ActionBase>> ActionTypeMapping { get; } = new Dictionary<string, Func<JObject, ActionBase>>(StringComparer.OrdinalIgnoreCase);

        public void RegisterEventType(string eventType, Type eventClass)
        {
            // The class is only checked when an event arrives: the factory builds a new instance
            // per event through its public parameterless constructor.
            EventTypeMapping[eventType] = () => (EventBase)Activator.CreateInstance(eventClass);
        }

        public void RegisterActionType(string actionType, Type actionClass)
        {
            // Each call builds a fresh action and fills it from the JSON, so no action instance is
            // shared between events.
            ActionTypeMapping[actionType] = json =>
            {
                var action = (ActionBase)Activator.CreateInstance(actionClass);
                action.LoadFields(json);
                return action;
            };
        }

        #region Events

        /// <summary>
        /// Raised by FireLogonStateChangedAsync right after LogonStateChanged, each time the state
        /// becomes LoggedOff.
        /// </summary>
        public event EventHandler<EventArgs> LoggedOffRequest;
        public event EventHandler<LogonStateChangedArgs> LogonStateChanged;
        /// <summary>
        /// RenewTokenAsync reports its failures here instead of throwing them.
        /// </summary>
        public event EventHandler<Exception> TokenRenewFailed;
        public event EventHandler<EventReceivedArgs> EventReceived;
        public event EventHandler<EntityInvalidatedArgs> EntityInvalidated;
        public event EventHandler<EntityRemovedArgs> EntityRemoved;
        public event EventHandler<QueryReceivedArgs> QueryReceived;
        /// <summary>
        /// Raised after the new Authorization header is already set on the connection.
        /// </summary>
        public event EventHandler<UserTokenData> TokenApplied;
        /// <summary>
        /// Handlers set IsValid on the arguments; OnRestConnectionCertificateValidationRequested
        /// returns what they leave there.
        /// </summary>
        public event EventHandler<ValidateCertificateEventArgs> CertificateValidationRequested;

        #endregion

        #region Properties

        /// <summary>
        /// Replaced by each logon and set to null by DropConnectionAsync; members that call it
        /// directly need a logged-on client.
        /// </summary>
        public IRestConnection Rest { get; private set; }

        /// <summary>
        /// FireLogonStateChangedAsync writes it before notifying, so handlers read the new state
        /// here.
        /// </summary>
        public LogonState CurrentLogonState { get; set; } = LogonState.LoggedOff;

        /// <summary>
        /// ReloggedOn counts as logged on, so code checking this keeps working across a
        /// reconnection.
        /// </summary>
        public bool IsLoggedOn => CurrentLogonState == LogonState.LoggedOn || CurrentLogonState == LogonState.ReloggedOn;

        public Version RestVersion { get; protected set; } = new Version(2, 2);

        public Version SecurityCenterVersion { get; protected set; }

        public bool AllowImpersonate { get; set; }

        public string DebugAppName { get; set; } = "Unknown";

        /// <summary>Whether logon starts the event stream.</summary>
        public bool ConnectStreamer { get; set; } = true;

        /// <summary>
        /// Read only when a connection is built, so a change takes effect at the next logon.
        /// </summary>
        public RestConnection.StreamerType StreamerType { get; set; } = RestConnection.StreamerType.SSE;

        /// <summary>
        /// Always part of the field list of entity queries built by this client.
        /// </summary>
        public FieldList DefaultFields { get; } = new FieldList();

        public IDiagnosticManager DiagnosticManager => _diagnosticManager;

        /// <summary>The application the user's tokens are asked for.</summary>
        public string TokenApplicationType { get; set; } = "Unknown";

        /// <summary>How long a token is asked for.</summary>
        public TimeSpan TokenValidity { get; set; } = TimeSpan.FromHours(1);

        /// <summary>How long before its end a token is renewed.</summary>
        public TimeSpan RenewTokenDelayBeforeEnd { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>The privileges the tokens are asked for; none asks for all the user has.</summary>
        public List<Guid> RequestedPrivileges { get; set; } = new List<Guid>();

        #endregion

        #region Logon

        public Task<IRestResponse> LogonAsync(LogonInfo logonInfo)
        {
            return LogonAsync(logonInfo, CancellationToken.None);
        }

        /// <summary>
        /// Connects to the server named in the logon information: checks that it answers and accepts the user, then starts
        /// the event stream.
        /// </summary>
        public virtual async Task<IRestResponse> LogonAsync(LogonInfo logonInfo, CancellationToken cancelToken)
        {
            // During reconnection the loop has already reported ReloggingOn, so LoggingOn is not
            // reported again.
            if (!_relogging)
                await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggingOn)).ConfigureAwait(false);

            // Kept before the attempt so ScheduleReconnectionAsync can retry with it even when
            // this attempt fails.
            _lastLogonInfo = logonInfo;
            var basic = logonInfo as BasicLogonInfo;
            // Basic logon passes user name and password and a null header, so BuildRestConnection
            // takes the password branch; other logon kinds pass only their AuthorizationHeader.
            Rest = BuildRestConnection(logonInfo.Directory, basic?.Username, basic?.Password, basic == null ? logonInfo.AuthorizationHeader : null);
            Rest.AppName = DebugAppName;
            Rest.AllowImpersonate = AllowImpersonate;
            // Handlers are attached before REST is awaited, so stream callbacks raised during
            // startup already reach this client; DropConnectionAsync detaches the same four.
            Rest.EventReceived += Rest_EventReceived;
            Rest.EntityInvalidated += Rest_EntityInvalidated;
            Rest.EntityRemoved += Rest_EntityRemoved;
            Rest.QueryReceived += Rest_QueryReceived;

            // The streamer starts only if the readiness check returned OK and ConnectStreamer is
            // set; otherwise the readiness response alone decides the outcome.
            IRestResponse response = await Rest.WaitForRestReadyAsync(cancelToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.OK && ConnectStreamer)
                response = await Rest.StartStreamerAsync(cancelToken).ConfigureAwait(false);

            // A cancelled response counts as a failure even if its status is OK.
            if (response.StatusCode == HttpStatusCode.OK && !response.Cancelled)
            {
                await FireLogonStateChangedAsync(new LogonStateChangedArgs(_relogging ? LogonState.ReloggedOn : LogonState.LoggedOn)).ConfigureAwait(false);
            }
            else
            {
                // The failed connection is disposed and Rest becomes null. When relogging, the
                // state stays ReloggingOn and the loop tries again.
                await DropConnectionAsync().ConfigureAwait(false);
                if (!_relogging)
                    await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggedOff)).ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>The URL of a server: one named without its scheme is reached over https.</summary>
        protected static string ValidateUrl(string url)
        {
            // Surrounding spaces and trailing slashes are removed; a value such as " srv/ "
            // becomes srv with the https scheme put in front.
            url = (url ?? string.Empty).Trim().TrimEnd('/');
            // Any value already holding a scheme separator keeps its own scheme unchanged.
            return url.Contains("://") ? url : "https://" + url;
        }

        protected virtual RestConnection BuildRestConnection(string url, string username, string password, string authToken)
        {
            url = ValidateUrl(url);
            // A header wins over credentials: when authToken is not null, user name and password
            // are not used.
            return authToken != null ? new RestConnection(url, authToken, StreamerType) : new RestConnection(url, username, password, StreamerType);
        }

        /// <summary>
        /// Logs on again with the last logon information, until it succeeds or the user logs off.
        /// </summary>
        protected async Task ScheduleReconnectionAsync()
        {
            // Only one loop runs at a time, and there is nothing to retry once LogoffAsync has
            // cleared the logon information.
            if (_relogging || _lastLogonInfo == null)
                return;

            _relogging = true;
            try
            {
                await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.ReloggingOn)).ConfigureAwait(false);
                // LogoffAsync clears both conditions, which ends the loop after the current wait.
                while (_relogging && _lastLogonInfo != null)
                {
                    // After a failed attempt Rest is null, so the comparison is false and the
                    // fixed delay applies.
                    await Task.Delay(Rest?.RetryDelay > TimeSpan.Zero ? Rest.RetryDelay : ReconnectionDelay).ConfigureAwait(false);
                    // Copied first, so a logoff between the check and the call cannot pass null to
                    // LogonAsync.
                    var info = _lastLogonInfo;
                    if (info == null)
                        break;
                    try
                    {
                        // Exceptions are swallowed so one failing attempt does not end the loop;
                        // only an OK status stops it.
                        var response = await LogonAsync(info, CancellationToken.None).ConfigureAwait(false);
                        if (response.StatusCode == HttpStatusCode.OK)
                            break;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                // Cleared even if notification throws, so a later drop can start a new loop.
                _relogging = false;
            }
        }

        public virtual async Task LogoffAsync()
        {
            // Cleared before anything is awaited, so a running reconnection loop stops and cannot
            // log on again.
            _lastLogonInfo = null;
            _relogging = false;
            await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggingOff)).ConfigureAwait(false);
            await DropConnectionAsync().ConfigureAwait(false);
            await FireLogonStateChangedAsync(new LogonStateChangedArgs(LogonState.LoggedOff)).ConfigureAwait(false);
        }

        /// <summary>Stops the event stream and forgets the connection.</summary>
        protected async Task DropConnectionAsync()
        {
            // Rest is swapped to null first, so a second call, or a caller racing with it, sees no
            // connection and returns early.
            var rest = Rest;
            Rest = null;
            // The renewal timer is stopped even when there is no connection to dispose.
            _renewTokenTimer?.Dispose();
            _renewTokenTimer = null;
            if (rest == null)
                return;

            // Handlers are detached before disposal so a closing connection raises nothing more
            // through this client.
            rest.EventReceived -= Rest_EventReceived;
            rest.EntityInvalidated -= Rest_EntityInvalidated;
            rest.EntityRemoved -= Rest_EntityRemoved;
            rest.QueryReceived -= Rest_QueryReceived;
            await rest.DisposeAsync().ConfigureAwait(false);
        }

        protected virtual Task FireLogonStateChangedAsync(LogonStateChangedArgs args)
        {
            CurrentLogonState = args.State;
            LogonStateChanged?.Invoke(this, args);
            // LoggedOffRequest is raised only for LoggedOff, and only after LogonStateChanged
            // handlers have run.
            if (args.State == LogonState.LoggedOff)
                LoggedOffRequest?.Invoke(this, EventArgs.Empty);
            // Handlers run synchronously on the caller's thread; the Task return lets derived
            // classes notify asynchronously.
            return Task.CompletedTask;
        }

        /// <summary>Asks the handlers of CertificateValidationRequested whether to accept the certificate of a server.</summary>
        protected bool OnRestConnectionCertificateValidationRequested(string url, CertificateValidationData data)
        {
            var args = new ValidateCertificateEventArgs(url, data);
            CertificateValidationRequested?.Invoke(this, args);
            // With no handler, IsValid keeps whatever value the arguments start with.
            return args.IsValid;
        }

        public void AddAdditionalHeader(string headerKey, string headerValue, bool normalized = true)
        {
            // Ignored with no connection. Since each logon builds a new connection, headers added
            // here last only until the next logon.
            Rest?.AddAdditionalHeader(headerKey, headerValue, normalized);
        }

        #endregion

        #region Entities

        /// <summary>Makes the model of a given interface or class with another class.</summary>
        public void RegisterEntityTypeMapping(Type interfaceType, Type modelType)
        {
            lock (_entityTypeMapping)
                _entityTypeMapping[interfaceType] = modelType;
        }

        public IEntity CreateEntityModel(JObject value) => CreateEntityModel(value, typeof(IEntity));

        /// <summary>
        /// The model of the class the EntityType names, or of the class that stands for the type asked for when that
        /// class is a kind of it (a device asked for as an output).
        /// </summary>
        private IEntity CreateEntityModel(JObject value, Type asked)
        {
            // JSON without an EntityType, or with an unknown one, is read into the base Entity
            // class.
            string entityType = value?.SelectToken("EntityType")?.ToString();
            Type type = entityType != null && EntityClasses.TryGetValue(entityType, out Type found) ? found : typeof(Entity);
            lock (_entityTypeMapping)
            {
                // An instance override for the chosen class replaces it.
                if (_entityTypeMapping.TryGetValue(type, out Type mapped))
                    type = mapped;
            }
            Type model = ModelOf(asked);
            // Worked example: EntityType names device class D, and the type asked for maps to
            // class O deriving from D; D is assignable from O, so O is built. If the asked class
            // is D's base or unrelated, D is kept.
            if (type.IsAssignableFrom(model) && !model.IsInterface && !model.IsAbstract)
                type = model;

            // The chosen class must derive from Entity for this cast to hold.
            var entity = (Entity)Activator.CreateInstance(type);
            entity.Load(this, value);
            return entity;
        }

        /// <summary>The class that stands for the interface or class asked for.</summary>
        private Type ModelOf(Type asked)
        {
            lock (_entityTypeMapping)
            {
                // Lookup order: this instance's overrides, then the shared interface table, then
                // the asked type itself.
                if (!_entityTypeMapping.TryGetValue(asked, out Type model) && !InterfaceClasses.TryGetValue(asked, out model))
                    model = asked;
                return model;
            }
        }

        /// <summary>
        /// The fields every entity is read with, and those of the class that stands for the type asked for, from its own
        /// down to the first below Entity.
        /// </summary>
        private FieldList FieldsOf(Type asked)
        {
            // A copy, so adding class fields never changes DefaultFields.
            var fields = new FieldList(DefaultFields);
            // Example: asking for C, where C derives from B and B from Entity, adds the properties
            // declared on C, then on B, and stops at Entity. DeclaredOnly lists each property only
            // at the class that declares it.
            for (Type type = ModelOf(asked); type != null && type != typeof(Entity) && typeof(Entity).IsAssignableFrom(type); type = type.BaseType)
                fields.AddField(type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Select(property => property.GetCustomAttribute<FieldAttribute>()?.Name).ToArray());
            return fields;
        }

        public T CreateLocalEntity<T>(Guid id) where T : class, IEntity
        {
            // The model holds only its Id and nothing is fetched. The result is null when the
            // chosen class is not an Entity or not a T.
            var entity = CreateEntityFromType<T>() as Entity;
            entity?.Load(this, new JObject { ["Id"] = id });
            return entity as T;
        }

        /// <summary>A new model of the class that stands for T.</summary>
        public static T CreateEntityFromType<T>() where T : class
        {
            Type type = typeof(T);
            // Concrete types are created directly; interfaces and abstract types use the shared
            // interface table, falling back to Entity.
            if (type.IsInterface || type.IsAbstract)
                type = InterfaceClasses.TryGetValue(type, out Type found) ? found : typeof(Entity);
            return Activator.CreateInstance(type) as T;
        }

        public async Task<T> GetEntityAsync<T>(Guid id, params string[] fields) where T : class, IEntity
        {
            var entities = await GetEntitiesAsync<T>(new[] { id }, fields).ConfigureAwait(false);
            // Null when the server returns nothing for the id.
            return entities.FirstOrDefault();
        }

        public Task<List<T>> GetEntitiesAsync<T>(IEnumerable<Guid> ids, params string[] fields) where T : class, IEntity
        {
            var query = new EntityQuery();
            query.Guids.AddRange(ids);
            // Without fields, the query asks for the fields of T's class chain; with fields, it
            // asks only for those plus the defaults.
            query.SetFields(fields == null || fields.Length == 0 ? FieldsOf(typeof(T)) : new FieldList(DefaultFields.Fields.Concat(fields).ToArray()));
            return GetEntitiesAsync<T>(query);
        }

        public Task<List<T>> GetEntitiesAsync<T>(IEnumerable<Guid> ids, FieldList fields, CancellationToken? token) where T : class, IEntity
        {
            var query = new EntityQuery();
            query.Guids.AddRange(ids);
            // A null list asks for the default fields alone.
            query.SetFields(fields ?? DefaultFields);
            return GetEntitiesAsync<T>(query, token);
        }

        public virtual async Task<List<T>> GetEntitiesAsync<T>(IEntityQuery query, CancellationToken? token = null) where T : class, IEntity
        {
            IRestResponse response = await ExecuteQueryAsync(query, token).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new RestResponseException(response);

            // Each item is built for type T; items whose model is not a T are dropped by OfType
            // rather than failing the call.
            return response.GetList().Select(value => CreateEntityModel(value, typeof(T))).OfType<T>().ToList();
        }

        /// <summary>Sends an entity query: GET v2/Entities?Guids=..&amp;EntityTypes=..&amp;Fields=..</summary>
        protected virtual Task<IRestResponse> ExecuteQueryAsync(IEntityQuery query, CancellationToken? token = null)
        {
            var sb = new StringBuilder();
            ((EntityQuery)query).BuildQuery(ref sb);
            return Rest.ExecuteRequestAsync(sb.ToString(), "GET", null, token);
        }

        public EntityPrefetcherTask BuildPrefetcher(int debouncePeriod, int debouncePeriodMax)
        {
            return new EntityPrefetcherTask(this, debouncePeriod, debouncePeriodMax);
        }

        public EntityExistTask BuildEntityExistTask(int lifetimeTimeout)
        {
            return new EntityExistTask(this, lifetimeTimeout);
        }

        /// <summary>
        /// A REST object of the server (a manager, the server's information...). One that has something to read is read from
        /// its path, with the fields named.
        /// </summary>
        public async Task<T> GetAsync<T>(params string[] fields) where T : RestObject, new()
        {
            // When CanGet is false no request is sent and the object is loaded from an empty JSON
            // object.
            var value = new T();
            JObject json = new JObject();
            if (value.CanGet)
            {
                // Example: fields A and B give the base path followed by ?Fields=A,B.
                string uri = fields == null || fields.Length == 0 ? value.BaseUri : value.BaseUri + "?Fields=" + string.Join(",", fields);
                IRestResponse response = await Rest.ExecuteRequestAsync(uri, "GET").ConfigureAwait(false);
                if (response.StatusCode != HttpStatusCode.OK)
                    throw new RestResponseException(response);
                // A reply without a body leaves the empty object in place.
                json = response.Get() ?? json;
            }

            value.Load(this, json);
            return value;
        }

        public virtual IEntityCacheTask BuildEntityMonitor(int debounce = 1000, int maxDebouce = 10000, FieldList downloadMask = null)
        {
            return new EntityCacheTask(this, debounce, maxDebouce, downloadMask);
        }

        /// <summary>
        /// Sends the changes of an object: PUT of its changed fields to its own path, then the changes of its relations, in one
        /// transaction.
        /// </summary>
        public async Task<IRestResponse> UpdateAsync(IRestObject restObject)
        {
            var value = (RestObject)restObject;
            var transaction = Rest.CreateTransaction();
            var changes = value.GetDirtyFields();
            // The PUT of changed fields goes first; the object then appends its own pending
            // relation operations after it.
            if (changes.Count > 0)
                transaction.AddTransactionOperation(value.BaseUri, "PUT", changes);
            value.AddPendingOperation(transaction);
            // Nothing to send: an OK response is returned without any request.
            if (transaction.Count == 0)
                return new RestResponse(HttpStatusCode.OK);

            IRestResponse response = await transaction.ExecuteTransactionAsync().ConfigureAwait(false);
            // The dirty flag is cleared only when the whole transaction succeeds.
            if (response.StatusCode == HttpStatusCode.OK)
                value.IsDirty = false;
            return response;
        }

        /// <summary>Creates an entity on the server (POST of its fields to its path) and loads what the server answers, its Id first.</summary>
        public async Task<IRestResponse> CreateAsync(IEntity entity)
        {
            var value = (Entity)entity;
            IRestResponse response = await Rest.ExecuteRequestAsync(value.BaseUri, "POST", value.ToJson().ToString()).ConfigureAwait(false);
            // Both 200 and 201 count as success.
            if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
                throw new RestResponseException(response);

            // Loading the reply keeps the values the server assigned, such as the Id.
            value.Load(this, response.Get() ?? new JObject());
            value.IsDirty = false;
            return response;
        }

        /// <summary>A text of the server in the user's language (GET v2/Resources/{id}, its Value), or the default text.</summary>
        public async Task<string> GetResourceAsync(int resourceId, string defaultText)
        {
            // This method never throws: any failure, non-OK status or empty Value yields the
            // default text.
            try
            {
                IRestResponse response = await Rest.ExecuteRequestAsync($"v2/Resources/{resourceId}", "GET").ConfigureAwait(false);
                string text = response.StatusCode == HttpStatusCode.OK ? response.GetFieldFromResponse<string>("Value") : null;
                return string.IsNullOrEmpty(text) ? defaultText : text;
            }
            catch (Exception)
            {
                return defaultText;
            }
        }

        public Transaction CreateTransaction()
        {
            return new Transaction(Rest);
        }

        #endregion

        #region Tokens

        public Task<UserTokenData> GetUserToken(string authentificationHeader, string applicationType)
        {
            // Uses the client's settings; the one-hour default validity is sent as 60 minutes.
            return GetUserToken(authentificationHeader, applicationType, RequestedPrivileges, TokenValidity.TotalMinutes);
        }

        /// <summary>
        /// Asks the server for a token of the user the header authenticates: POST v2/Tokens with the application type, the
        /// privileges and the validity in minutes; the reply holds Token and ValidUntil.
        /// </summary>
        public async Task<UserTokenData> GetUserToken(string authentificationHeader, string applicationType, List<Guid> privs, double duration)
        {
            var body = new JObject
            {
                ["ApplicationType"] = applicationType,
                ["Privileges"] = new JArray((privs ?? new List<Guid>()).Select(x => x.ToString())),
                ["Duration"] = duration,
            };
            // The given header is set on this request only, so the token is issued for the user it
            // authenticates.
            IRestResponse response = await Rest.ExecuteRequestAsync("v2/Tokens", "POST", body.ToString(), x => x.Headers["Authorization"] = authentificationHeader).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new RestResponseException(response);
            return response.Get<UserTokenData>();
        }

        /// <summary>Who the logged on user is: GET v2/Tokens/IdentityClaims.</summary>
        public async Task<TokenIdentityClaims> GetTokenIdentityClaimsAsync()
        {
            IRestResponse response = await Rest.ExecuteRequestAsync("v2/Tokens/IdentityClaims", "GET").ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new RestResponseException(response);
            return response.Get<TokenIdentityClaims>();
        }

        /// <summary>
        /// Gets a new token for the session and uses it from then on; it is renewed again before its end.
        /// </summary>
        public async Task RenewTokenAsync()
        {
            try
            {
                var rest = Rest;
                // The connection is captured so the header and the next timer both apply to the
                // same connection even if Rest is replaced meanwhile.
                UserTokenData token = await GetUserToken(rest.AuthorizationHeader, TokenApplicationType).ConfigureAwait(false);
                rest.AuthorizationHeader = RestConnection.BuildTokenAuthorizationHeader(token.Token);
                TokenApplied?.Invoke(this, token);

                // A token without ValidUntil schedules no further renewal.
                if (token.ValidUntil.HasValue)
                {
                    // Example: a token valid for 60 more minutes with the 5-minute default fires
                    // in 55 minutes; one ending within 5 minutes, or already past, fires at once.
                    var delay = token.ValidUntil.Value.ToUniversalTime() - DateTime.UtcNow - RenewTokenDelayBeforeEnd;
                    _renewTokenTimer?.Dispose();
                    // An infinite period makes the timer fire once; each renewal arms the next.
                    // The check makes a timer from a dropped or replaced connection do nothing.
                    _renewTokenTimer = new Timer(_ => { if (IsLoggedOn && Rest == rest) RenewTokenAsync().FireAndForget(); }, null, delay > TimeSpan.Zero ? delay : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
                }
            }
            catch (Exception ex)
            {
                // Failures, including having no connection, are reported here and schedule no
                // retry.
                TokenRenewFailed?.Invoke(this, ex);
            }
        }

        #endregion

        #region Reports

        public Task<T> QueryAsync<T>(BaseReport query, CancellationToken? token = null) where T : ReportResult, new()
        {
            // No request changes are applied.
            return QueryAsync<T>(query, null, token);
        }

        /// <summary>Runs a report: GET of the path and query string the report builds; the reply is read into the result.</summary>
        public async Task<T> QueryAsync<T>(BaseReport query, Action<HttpWebRequest> modifyRequest, CancellationToken? token = null) where T : ReportResult, new()
        {
            var sb = new StringBuilder();
            query.BuildQuery(ref sb);
            IRestResponse response = await Rest.ExecuteRequestAsync(sb.ToString(), "GET", null, modifyRequest, token).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new RestResponseException(response);

            // The single result is wrapped in a list for the activity hook; by default that hook
            // is never called.
            var results = new List<ReportResult>();
            var result = new T();
            result.Load(response.Get() ?? new JObject());
            results.Add(result);
            if (NeedSendActivityReport(query))
                await HandleActityReportAsync(query, results).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Returns false here, so activity handling happens only in derived classes that override
        /// it.
        /// </summary>
        protected virtual bool NeedSendActivityReport(BaseReport query)
        {
            return false;
        }

        protected virtual Task HandleActityReportAsync(BaseReport query, List<ReportResult> results)
        {
            return Task.CompletedTask;
        }

        #endregion

        #region Event stream

        /// <summary>
        /// Despite the SignalR names, these forward to whichever streamer the connection runs.
        /// </summary>
        public Task<Guid> SetSignalRFilterAsync(EventFilter filter) => Rest.SetStreamerFilterAsync(filter);

        public Task<Guid> AddToSignalRFilterAsync(EventFilter filter) => Rest.AddToStreamerFilterAsync(filter);

        public Task RemoveFromSignalRFilterAsync(Guid filterId) => Rest.RemoveFromStreamerFilterAsync(new[] { filterId });

        public Task RemoveFromSignalRFilterAsync(IEnumerable<Guid> filterIds) => Rest.RemoveFromStreamerFilterAsync(filterIds);

        /// <summary>An event from the stream, read into the event class its EventType names.</summary>
        protected virtual void Rest_EventReceived(JObject obj)
        {
            string eventType = obj.SelectToken("EventType")?.ToString();
            // Unknown or missing event types are read into the base EventBase, so no event is
            // dropped.
            var @event = eventType != null && EventTypeMapping.TryGetValue(eventType, out Func<EventBase> create) ? create() : new EventBase();
            @event.LoadFields(obj);
            EventReceived?.Invoke(this, new EventReceivedArgs(@event));
        }

        private void Rest_EntityInvalidated(Guid id, string entityType, uint flags)
        {
            EntityInvalidated?.Invoke(this, new EntityInvalidatedArgs(id, entityType, flags));
        }

        private void Rest_EntityRemoved(Guid id, string entityType)
        {
            EntityRemoved?.Invoke(this, new EntityRemovedArgs(id, entityType));
        }

        private void Rest_QueryReceived(JObject query)
        {
            QueryReceived?.Invoke(this, new QueryReceivedArgs(query));
        }

        #endregion

        public virtual void Dispose()
        {
            // Not awaited, and no logon state events are raised.
            DropConnectionAsync().FireAndForget();
        }

        /// <summary>A token the server gave for the user.</summary>
        public class UserTokenData : EventArgs
        {
            public string Token { get; set; }

            /// <summary>
            /// Null means RenewTokenAsync schedules no further renewal after this token.
            /// </summary>
            public DateTime? ValidUntil { get; set; }

            /// <summary>The Authorization header that carries the token.</summary>
            public string GetAuthentificationHeader() => RestConnection.BuildTokenAuthorizationHeader(Token);
        }

        /// <summary>Who the logged on user is and the privileges granted.</summary>
        public class TokenIdentityClaims
        {
            public Guid UserId { get; set; }

            public string UserName { get; set; }

            /// <summary>
            /// Starts empty, so a reply without privileges leaves an empty list.
            /// </summary>
            public List<Guid> GrantedPrivileges { get; set; } = new List<Guid>();
        }
    }
}
