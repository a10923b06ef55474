using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Collections.ObjectModel;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents a User in the Security Center.
    /// </summary>
    [EntityType("Users", typeof(IUserEntity), typeof(UserEntity))]
    public class UserEntity : PrivilegedEntity, IUserEntity
    {
        #region Fields

        #region Access Cache

        /// <summary>
        /// Maps an entity id to its expiry time in UTC and its last access result. A Dictionary is
        /// not thread-safe, so every read and write goes through _hasAccessSemaphore.
        /// </summary>
        private Dictionary<Guid, Tuple<DateTime, bool>> _hasAccessCache =
            new Dictionary<Guid, Tuple<DateTime, bool>>();

        /// <summary>
        /// Starts with a count of one, so it acts as an async mutex around _hasAccessCache. It is
        /// held only for short sections and never across a request.
        /// </summary>
        private SemaphoreSlim _hasAccessSemaphore =
            new SemaphoreSlim(1);

        #endregion

        #region PField<T>

        /// <summary>
        /// Control in Cameras and Hardware whether clients of this User see incidents as specified by the Instruction Panel (range 1-8) or Context Specific Content field 
        /// </summary>
        [Field("IncidentContentSpecificScreen")]
        [FieldValidFlags(ClassFlags.Security)]
        public int IncidentContentSpecificScreen
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag representing whether Audit related metadata that are set on this user are returned 
        /// </summary>
        [Field("IncludeAuditMetadata")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool IncludeAuditMetadata
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Flag that indicates whether the user is active 
        /// </summary>
        [Field("IsActive")]
        [FieldValidFlags(ClassFlags.Identity)]
        public bool IsActive
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Returns true if the domain should be displayed 
        /// </summary>
        [Field("IsDomainDisplayed")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool IsDomainDisplayed
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Flags that indicates whether the options were already imported 
        /// </summary>
        [Field("IsOptionsAlreadyImported")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool IsOptionsAlreadyImported
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether the users's private tasks are sorted by type 
        /// </summary>
        [Field("IsPrivateTasksSortedByType")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool IsPrivateTasksSortedByType
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether the users's public tasks are sorted by type 
        /// </summary>
        [Field("IsPublicTasksSortedByType")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool IsPublicTasksSortedByType
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether all responsibilities should be shown in automatic mode 
        /// </summary>
        [Field("ShowAllIncidentsOnDefaultMap")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool ShowAllIncidentsOnDefaultMap
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates if the assistant panel is visible on the map 
        /// </summary>
        [Field("ShowMapAssistant")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool ShowMapAssistant
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// True to skip PTZ priority and lock evaluation, otherwise false 
        /// </summary>
        [Field("SkipPtzEvaluation")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool SkipPtzEvaluation
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        #endregion PField<T>

        #region Field

        /// <summary>
        /// Flag that indicates whether the map is appended to the incident content
        /// </summary>
        [Field("AppendMapToIncidentContent")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool AppendMapToIncidentContent
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether incident monitoring tasks are synchronized or not 
        /// </summary>
		[Field("AreIncidentMonitoringTasksSynchronized")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool AreIncidentMonitoringTasksSynchronized
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether auto log off is activated or not on the client for this user 
        /// </summary>
        [Field("AutoLogOffIsActivated")]
        [FieldValidFlags(ClassFlags.Identity)]
        public bool AutoLogOffIsActivated
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether automatic change of incident state is turned on or off for this user
        /// </summary>
		[Field("AutomaticallyChangeIncidentState")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool AutomaticallyChangeIncidentState
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Default map of this user
        /// </summary>
		[Field("DefaultMapId")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid DefaultMapId
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Returns or sets the preferred measurement system 
        /// </summary>
		[Field("DefaultMeasurementSystem")]
        [FieldValidFlags(ClassFlags.Security)]
        public string DefaultMeasurementSystem
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// First name of the user 
        /// </summary>
        [Field("FirstName")]
        [FieldValidFlags(ClassFlags.Identity)]
        public string FirstName
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether the area view should be replaced by specific content
        /// </summary>
		[Field("HideAreaViewForIncident")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool HideAreaViewForIncident
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
		/// Flag that indicates whether incident content should be displayed or not on other screens
		/// </summary>
		[Field("OpenIncidentContentInSpecificScreen")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool OpenIncidentContentInSpecificScreen
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Displays the preferred language a web client will use 
        /// </summary>
		[Field("WebClientLanguage")]
        [FieldValidFlags(ClassFlags.Security)]
        public string WebClientLanguage
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether timezone abbreviations are used for the user 
        /// </summary>
		[Field("UseTimezoneAbbreviations")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool UseTimezoneAbbreviations
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether the user should use the device timezones to query
        /// </summary>
		[Field("QueryUsingDeviceTimeZones")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool QueryUsingDeviceTimeZones
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Flag that indicates whether the user uses the device timezone
        /// </summary>
		[Field("UseDeviceTimezone")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool UseDeviceTimezone
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Specific timezone of the user 
        /// </summary>
        [Field("SpecificTimezone")]
        [FieldValidFlags(ClassFlags.Security)]
        public string SpecificTimezone
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }


        /// <summary>
        /// Represents the last selected badge template 
        /// </summary>
		[Field("LastSelectedBadgeTemplate")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedBadgeTemplate
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected choice "bypass anti-passback rules" of the user
        /// </summary>
		[Field("LastSelectedBypassAntipassbackRulesOption")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool LastSelectedBypassAntipassbackRulesOption
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents last selected camera for snapshot 
        /// </summary>
		[Field("LastSelectedCameraForSnapshot")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedCameraForSnapshot
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected cardholder group of the user
        /// </summary>
		[Field("LastSelectedCardholderGroup")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedCardholderGroup
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected credential configuration of the user
        /// </summary>
		[Field("LastSelectedCredentialConfiguration")]
        [FieldValidFlags(ClassFlags.Security)]
        public int LastSelectedCredentialConfiguration
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected credential format of the user
        /// </summary>
		[Field("LastSelectedCredentialFormat")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedCredentialFormat
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents the last selected partition 
        /// </summary>
		[Field("LastSelectedPartition")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedPartition
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents last selected visitor expiration time 
		/// </summary>
		[Field("LastSelectedVisitorExpirationTime")]
        [FieldValidFlags(ClassFlags.Security)]
        public TimeSpan LastSelectedVisitorExpirationTime
        {
            get { return GetField<TimeSpan>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents Last selected visitor escort 
        /// </summary>
		[Field("LastSelectedVisitorEscort")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedVisitorEscort
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents Last selected visitor escort 
        /// </summary>
		[Field("LastSelectedVisitorEscort2")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedVisitorEscort2
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents Last selected visitor escort mandatory
        /// </summary>
		[Field("LastSelectedVisitorEscortMandatory")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool LastSelectedVisitorEscortMandatory
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected visitor group of the user
        /// </summary>
		[Field("LastSelectedVisitorGroup")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid LastSelectedVisitorGroup
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates to save the user as a public task
        /// </summary>
		[Field("LastSelectedSaveAsPublicTask")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool LastSelectedSaveAsPublicTask
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected temporary card expiration of the user
        /// </summary>
		[Field("LastSelectedTemporaryCardExpiration")]
        [FieldValidFlags(ClassFlags.Security)]
        public int LastSelectedTemporaryCardExpiration
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last selected choice "Use extended grant time" of the user
        /// </summary>
		[Field("LastSelectedUseExtendedGrantTimeOption")]
        [FieldValidFlags(ClassFlags.Security)]
        public bool LastSelectedUseExtendedGrantTimeOption
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Number of connection allowed to the user at one time
        /// </summary>
        [Field("MaxConcurrentLogons")]
        [FieldValidFlags(ClassFlags.Identity)]
        public int MaxConcurrentLogons
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Returns or sets the preferred measurement system 
        /// </summary>
		[Field("MeasurementSystem")]
        [FieldValidFlags(ClassFlags.Security)]
        public string MeasurementSystem
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Represents the minimum incident priority in the tray of the user
        /// </summary>
		[Field("MinumumIncidentPriorityInTray")]
        [FieldValidFlags(ClassFlags.Security)]
        public Guid MinumumIncidentPriorityInTray
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether the user should or not change password
        /// </summary>
        [Field("NeedChangePassword")]
        [FieldValidFlags(ClassFlags.Identity)]
        public bool NeedChangePassword
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Flag that indicates whether entity names should be obfuscated in View Manager 
        /// </summary>
        [Field("ObfuscateEntityNames")]
        [FieldValidFlags(ClassFlags.Identity)]
        public bool ObfuscateEntityNames
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Password of the user 
        /// </summary>
        [Field("Password")]
        [FieldValidFlags(ClassFlags.Identity)]
        public string Password
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Password expiration delay of the user 
        /// </summary>
        [Field("PasswordExpiration")]
        [FieldValidFlags(ClassFlags.Identity)]
        public int PasswordExpiration
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Date of last modification of the password 
        /// </summary>
        [Field("PasswordLastModified")]
        [FieldValidFlags(ClassFlags.Identity)]
        public DateTime PasswordLastModified
        {
            get { return GetField<DateTime>(); }
        }

        /// <summary>
        /// Image Id of the user picture 
        /// </summary>
		[Field("ThumbnailId")]
        [FieldValidFlags(ClassFlags.Identity)]
        public Guid ThumbnailId
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last name of the user 
        /// </summary>
        [Field("LastName")]
        [FieldValidFlags(ClassFlags.Identity)]
        public string LastName
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Last used Mobile application ID
        /// </summary>
        [Field("LastMobileApplicationId")]
        [FieldValidFlags(ClassFlags.Security)]
        public string LastMobileApplicationId
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        #endregion Field

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new Entity object.
        /// </summary>
        public UserEntity()
            : base("Users")
        {
        }

        /// <summary>
        /// Creates a new instance of Entity from another entity.
        /// </summary>
        /// <param name="source"> Entity to create the object from. </param>
        public UserEntity(IEntity source)
            : base(source)
        {
        }

        #endregion

        #region Relations

        /// <summary>
        /// A list of all application the user logged into.
        /// </summary>
        [FieldValidFlags(ClassFlags.AccessControl)]
        public Task<ObservableCollection<IEntity>> GetApplicationLoggedAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("ApplicationLogged", "Id", true, query);
        }
        /// <summary>
        /// Gets a list of Favorites of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IEntity>> GetFavoritesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Favorites", "Id", false, query);
        }
        /// <summary>
        /// Gets a list of Favorites of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IEntity>> GetFavoritesCTAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("FavoritesCT", "Id", false, query);
        }
        /// <summary>
        /// Gets a list of Maps that this User has to set as a favorite.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IEntity>> GetFavoritesMapsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("FavoritesMaps", "Id", false, query);
        }
        /// <summary>
        /// Forces a user to login/logout immediately.
        /// </summary>
        public Task<IRestResponse> AddForceUserStatusAsync(bool isActive, CancellationToken? token = null)
        {
            // The raw response is passed back unchanged; the status is not checked, so callers
            // must inspect it themselves.
            Task<IRestResponse> HandleTransaction(IRestResponse response)
            {
                return Task.FromResult(response);
            }
            FieldObject postObj = new FieldObject();
            postObj.SetField("IsActive", isActive);

            return ExecuteRequestTransactionAsync<IRestResponse>("ForceUserStatus", "POST", postObj.ToJson(), HandleTransaction, token);
        }
        /// <summary>
        /// Checks if the user entity has access to the specified entity.
        /// </summary>
        /// <param name="entityId">The ID of the entity to check for access.</param>
        /// <param name="token">A cancellation token to cancel the operation.</param>
        /// <returns>True if the user entity has access to the specified entity, false otherwise.</returns>
        public Task<bool> HasAccessAsync(Guid entityId, CancellationToken? token = null)
        {
            Task<bool> HandleTransaction(IRestResponse response)
            {
                // Both 201 and 200 count as success; any other status yields false rather than an
                // exception, so a failed call cannot be told apart from a denied access.
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    JObject obj = JObject.Parse(response.Body);
                    // Reading .Value assumes the body holds a HasAccess token; a body without it
                    // fails here rather than returning false.
                    return Task.FromResult(obj.SelectBoolToken("HasAccess").Value);
                }

                return Task.FromResult(false);
            }

            FieldObject postObj = new FieldObject();
            postObj.SetField("EntityId", entityId);

            return ExecuteRequestTransactionAsync<bool>("HasAccess", "POST", postObj.ToJson(), HandleTransaction, token);
        }

        /// <summary>
        /// Checks if the user entity has access to the specified entities.
        /// </summary>
        /// <param name="ids">The IDs of the entities to check for access.</param>
        /// <param name="token">A cancellation token to cancel the operation.</param>
        /// <returns>The access result for each of the specified entities.</returns>
        public Task<List<IHasAccessResult>> HasAccessListAsync(IList<Guid> ids, CancellationToken? token = null)
        {
            Task<List<IHasAccessResult>> HandleTransaction(IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    var results = new List<IHasAccessResult>();
                    // A success response is expected to carry a HasAccessList array; its entries
                    // are loaded in the order the server returns them.
                    var jArray = response.GetFieldFromResponse<JArray>("HasAccessList");

                    foreach (var item in jArray)
                    {
                        HasAccessResult newEntity = new HasAccessResult();
                        newEntity.LoadFields((JObject)item);
                        results.Add(newEntity);
                    }

                    return Task.FromResult(results);
                }

                // Unlike HasAccessAsync, any status other than 200 or 201 throws instead of
                // returning a default.
                throw new RestResponseException(new RestResponse(response.StatusCode), null);
            }

            FieldObject postObj = new FieldObject();
            // The ids are posted as given; an empty list is still sent.
            postObj.SetFieldArray("Ids", ids);

            return ExecuteRequestTransactionAsync<List<IHasAccessResult>>("HasAccessList", "POST", postObj.ToJson(), HandleTransaction, token);
        }
        /// <summary>
        /// Gets the list of hot actions of the current user
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IHotAction>> GetHotActionsAsync()
        {
            return GetFieldObjectRelationAsync<HotAction, IHotAction>("HotActions", "Id", true);
        }
		/// <summary>
        /// Gets a list of LogOn Schedules of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Identity)]
        public Task<ObservableCollection<ILogOnSchedule>> GetLogonSchedulesAsync()
        {
            // "LogonSchedules" and the other object relations pass an extra true that the Guid
            // relations do not; its meaning lies in the base class.
            return GetFieldObjectRelationAsync<LogOnSchedule, ILogOnSchedule>("LogonSchedules", "Id", false, true);
        }
        /// <summary>
        /// Gets a list of Recently use entities of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IEntity>> GetRecentlyUsedAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("RecentlyUsed", "Id", false, query);
        }
        /// <summary>
        /// Gets a list of Recently use entities of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IEntity>> GetRecentlyUsedCTAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("RecentlyUsedCT", "Id", false, query);
        }
        /// <summary>
        /// Update the password.
        /// </summary>
        public Task<IRestResponse> SafeUpdatePasswordAsync(string newValue, string oldValue, CancellationToken? token = null)
        {
            // The raw response is returned unchecked, so a wrong old password shows only in its
            // status.
            Task<IRestResponse> HandleTransaction(IRestResponse response)
            {
                return Task.FromResult(response);
            }
            FieldObject postObj = new FieldObject();
            postObj.SetField("New", newValue);
            // The old password is sent with the new one so the server can check it before
            // changing.
            postObj.SetField("Old", oldValue);

            return ExecuteRequestTransactionAsync<IRestResponse>("SafeUpdatePassword", "POST", postObj.ToJson(), HandleTransaction, token);
        }
        /// <summary>
        /// Gets a list of UserSetting of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IUserSetting>> GetUserSettingsAsync()
        {
            return GetFieldObjectRelationAsync<UserSetting, IUserSetting>("UserSettings", "Id", false, true);
        }
        /// <summary>
        /// Gets a list of Web Client Tasks of this User.
        /// </summary>
        [FieldValidFlags(ClassFlags.Security)]
        public Task<ObservableCollection<IWebClientTask>> GetWebClientTasksAsync()
        {
            // Task entries are keyed by "Guid", not "Id", matching the field name used in
            // WebClientTask.
            return GetFieldObjectRelationAsync<WebClientTask, IWebClientTask>("WebClientTasks", "Guid", false, true);
        }
        #endregion

        #region Public Methods



        /// <summary>
        /// Checks if the user has access to the specified entity, with an optional cache timeout.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="cacheTimeout">Optional cache timeout in milliseconds. A default value of 0 disables the use of cache.</param>
        /// <returns>True if the user has access.</returns>
        public async Task<bool> HasAccessWithCacheAsync(Guid entityId, int cacheTimeout = 0)
        {
            // A cacheTimeout of zero or below skips both reading and writing the cache, so every
            // call goes to the server.
            if (cacheTimeout > 0)
            {
                try
                {
                    Tuple<DateTime, bool> cachedValue;
                    // The cache check holds the semaphore only while reading; it is released
                    // before the request is sent, so two callers that both miss can each query the
                    // server and each overwrite the entry. The response handler takes the
                    // semaphore again on its own, which is why it must not still be held here.
                    await _hasAccessSemaphore.WaitAsync();
                    if (_hasAccessCache.TryGetValue(entityId, out cachedValue))
                    {
                        // Item1 is the absolute UTC expiry, not the time the value was stored. An
                        // entry written with cacheTimeout 5000 at 12:00:00.000 UTC is served until
                        // 12:00:05.000 and removed on the first lookup after that.
                        if (cachedValue.Item1 > DateTime.UtcNow)
                        {
                            // Outside a transaction the cached value is returned directly and no
                            // request is made.
                            if (TransactionContext == null)
                            {
                                return cachedValue.Item2;
                            }

                            // Inside a transaction a cached hit still adds an operation that
                            // yields the cached value without sending a request, so the
                            // transaction keeps one operation per call, as it would for a cache
                            // miss.
                            TransactionContext.AddTransactionOperation<bool>(null, null,null, response => Task.FromResult(cachedValue.Item2));
                            return cachedValue.Item2;
                        }

                        // An expired entry is removed under the semaphore so the lookup falls
                        // through to a fresh request; the result of that request writes a new
                        // entry only if cacheTimeout is still above zero.
                        _hasAccessCache.Remove(entityId);
                    }
                }
                finally
                {
                    _hasAccessSemaphore.Release();
                }
            }

            // The handler runs when the response arrives, possibly after other callers have
            // changed the cache, so it takes the semaphore itself before touching the dictionary.
            Func<IRestResponse, Task<bool>> responseHandler = async (response) =>
            {
                try
                {
                    // The wait sits inside the try, so if it throws, the finally still calls
                    // Release without the semaphore having been acquired.
                    await _hasAccessSemaphore.WaitAsync();
                    // Both 201 and 200 count as success, as in HasAccessAsync.
                    if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                    {
                        var obj = JObject.Parse(response.Body);
                        var hasAccess = obj.SelectBoolToken("HasAccess").Value;
                        // The expiry is measured from when the response is handled, not from when
                        // the request was sent, so the cached value lives the full cacheTimeout
                        // after arrival.
                        if (cacheTimeout > 0)
                        {
                            var zeTuple = new Tuple<DateTime, bool>(DateTime.UtcNow + TimeSpan.FromMilliseconds(cacheTimeout), hasAccess);
                            if (_hasAccessCache.ContainsKey(entityId))
                            {
                                _hasAccessCache[entityId] = zeTuple;
                            }
                            else
                            {
                                _hasAccessCache.Add(entityId, zeTuple);
                            }
                        }

                        return hasAccess;
                    }

                    // A failed response removes any stored value for this entity, so an earlier
                    // result is not served after the server has refused the check.
                    if (_hasAccessCache.ContainsKey(entityId))
                    {
                        _hasAccessCache.Remove(entityId);
                    }

                    // Unlike HasAccessAsync, which returns false on any status other than 200 or
                    // 201, this method throws on any such status, so callers must handle the
                    // exception.
                    throw new RestResponseException(new RestResponse(response.StatusCode), null);
                }
                finally
                {
                    _hasAccessSemaphore.Release();
                }
            };

            var postObj = new JObject();
            // The key here is "entityId" in a raw JObject, while HasAccessAsync posts "EntityId"
            // through a FieldObject.
            postObj.Add("entityId", entityId);

            // No cancellation token is passed, so this request cannot be cancelled by the caller.
            return await ExecuteRequestTransactionAsync("HasAccess", "POST", postObj, responseHandler);
        }

        /// <summary>
        /// Checks if the user has access to all entities with specified Guids, with an optional cache timeout.
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="cacheTimeout">Optional cache timeout in milliseconds. A default value of 0 disables the use of cache.</param>
        /// <returns>List of the Guids and whether the user has access to each entity.</returns>
        public async Task<List<IHasAccessResult>> HasAccessWithCacheAsync(List<Guid> ids, int cacheTimeout = 0)
        {
            // The list is filled first with cached hits and then, in the handler, with server
            // results, so the order is not the order of ids: cached entries come first.
            var accessResult = new List<IHasAccessResult>();
            var entitiesToCheck = new List<Guid>();
            if (cacheTimeout > 0)
            {
                try
                {
                    await _hasAccessSemaphore.WaitAsync();

                    // A duplicate id in ids gives one result for each occurrence when the entry is
                    // cached, and is sent to the server once for each occurrence otherwise.
                    foreach (var id in ids)
                    {
                        Tuple<DateTime, bool> cachedValue;
                        if (_hasAccessCache.TryGetValue(id, out cachedValue))
                        {
                            if (cachedValue.Item1 > DateTime.UtcNow)
                            {
                                accessResult.Add(new HasAccessResult()
                                {
                                    Id = id,
                                    HasAccess = cachedValue.Item2
                                });
                            }
                            else
                            {
                                // An expired entry is removed and its id is queried again, in the
                                // same way as an id never seen.
                                entitiesToCheck.Add(id);
                                _hasAccessCache.Remove(id);
                            }
                        }
                        else
                        {
                            entitiesToCheck.Add(id);
                        }
                    }
                }
                finally
                {
                    _hasAccessSemaphore.Release();
                }
            }
            else
            {
                // With caching off, the caller's own list is sent as is; it is not copied.
                entitiesToCheck = ids;
            }

            Func<IRestResponse, Task<List<IHasAccessResult>>> responseHandler = async (response) =>
            {
                try
                {
                    await _hasAccessSemaphore.WaitAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var obj = JObject.Parse(response.Body);
                        var hasAccessList = obj.SelectJArrayToken("HasAccessList");

                        // Each returned id refreshes or adds its cache entry when caching is on,
                        // even if the id was not in the request.
                        foreach (var token in hasAccessList)
                        {
                            var id = token.SelectGuidToken("Id").Value;
                            var hasAccess = token.SelectBoolToken("HasAccess").Value;

                            if (cacheTimeout > 0)
                            {
                                var zeTuple = new Tuple<DateTime, bool>(DateTime.UtcNow + TimeSpan.FromMilliseconds(cacheTimeout), hasAccess);
                                if (_hasAccessCache.ContainsKey(id))
                                {
                                    _hasAccessCache[id] = zeTuple;
                                }
                                else
                                {
                                    _hasAccessCache.Add(id, zeTuple);
                                }
                            }

                            accessResult.Add(new HasAccessResult()
                            {
                                Id = id,
                                HasAccess = hasAccess
                            });
                        }

                        // When every id was served from the cache, a request with an empty Ids
                        // array is still sent, and its result is added after the cached entries.
                        return accessResult;
                    }

                    // A failed status throws even if some results came from the cache, so those
                    // cached results are lost to the caller; unlike the single-id method, nothing
                    // is removed from the cache.
                    throw new RestResponseException(new RestResponse(response.StatusCode), null);
                }
                finally
                {
                    _hasAccessSemaphore.Release();
                }
            };

            var postObj = new JObject();
            // The single-id method posts "entityId" while this one posts "Ids", matching the key
            // used by HasAccessListAsync.
            postObj.Add("Ids", JArray.FromObject(entitiesToCheck));

            return await ExecuteRequestTransactionAsync("HasAccessList", "POST", postObj, responseHandler);
        }
        #endregion
        #region User Settings
        public class UserSetting : FieldObject, IUserSetting
        {
            #region Public Methods
            /// <summary>
            /// Override this method to initialize all known fields to safe values.
            /// </summary>
            /// <remarks>
            /// This is useful if the client application wants to read a field that might have not
            /// been initialized. Otherwise, reading an unknown fields throws an exception.
            /// </remarks>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                SetField("Id", Guid.Empty);
                SetField("Value", "");
            }
            #endregion
            #region PField<T>
            /// <summary>
            /// Id of the user setting 
            /// </summary>
            [Field("Id")]
            public Guid Id
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }
            /// <summary>
            /// Value of the user setting 
            /// </summary>
            [Field("Value")]
            public String Value
            {
                get { return GetField<String>(); }
                set { SetField(value); }
            }
            #endregion
        }

        public Task<IUserSetting> GetUserSettingsAsync(Guid settingId)
        {
            // The :N format writes the Guid as 32 hex digits with no hyphens.
            return GetDataRelationAsync<UserSetting, IUserSetting>($"usersettings/{settingId:N}");
        }
        #endregion
        public Task<IRestResponse> SetUserSettingsAsync(Guid settingId, IUserSetting setting)
        {
            // Only the Value of the setting is sent, under the key "Content"; the Id inside
            // setting is ignored and settingId picks the target.
            var postObject = new JObject { { "Content", setting.Value } };
            return UpdateDataRelationAsync($"usersettings/{settingId:N}", "PUT", postObject);
        }
        #region Logon Schedule
        public class LogOnSchedule : FieldObject, ILogOnSchedule
        {
            #region Public Methods
            /// <summary>
            /// Override this method to initialize all known fields to safe values.
            /// </summary>
            /// <remarks>
            /// This is useful if the client application wants to read a field that might have not
            /// been initialized. Otherwise, reading an unknown fields throws an exception.
            /// </remarks>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                SetField("Id", Guid.Empty);
                SetField("Allowed", false);
            }
            #endregion
            #region PField<T>
            /// <summary>
            /// Gets or sets the guid of the LogOn Schedule
            /// </summary>
            [Field("Id")]
            public Guid Id
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Flag that indicates whether the user can connect
            /// </summary>
            [Field("Allowed")]
            public bool Allowed
            {
                get { return GetField<bool>(); }
                set { SetField(value); }
            }
            #endregion
        }
        #endregion
        #region Hot Action
        public class HotAction : FieldObject, IHotAction
        {
            #region Public Methods
            /// <summary>
            /// Override this method to initialize all known fields to safe values.
            /// </summary>
            /// <remarks>
            /// This is useful if the client application wants to read a field that might have not
            /// been initialized. Otherwise, reading an unknown fields throws an exception.
            /// </remarks>
            public override void InitializeAllFields()
            {
                // Unlike UserSetting and LogOnSchedule, this does not call
                // base.InitializeAllFields first.
                SetField("Id", Guid.Empty);
                SetField("Description", "");
            }
            #endregion
            #region Field

            /// <summary>
            /// Hot action Id 
            /// </summary>
            [Field("Id")]
            public Guid Id
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Hot action description 
            /// </summary>
            [Field("Description")]
            public string Description
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }
            #endregion Field
        }
        #endregion
        #region HasAccessResult
        public class HasAccessResult : FieldObject, IHasAccessResult
        {
            /// <summary>
            /// Override this method to initialize all known fields to safe values.
            /// </summary>
            /// <remarks>
            /// This is useful if the client application wants to read a field that might have not
            /// been initialized. Otherwise, reading an unknown fields throws an exception.
            /// </remarks>
            public override void InitializeAllFields()
            {
                // Defaults to no access, so a result whose HasAccess field is missing reads as
                // denied.
                SetField("Id", Guid.Empty);
                SetField("HasAccess", false);
            }

            #region PField<T>
            /// <summary>
            /// The GUID that was passed for access control check 
            /// </summary>
            [Field("Id")]
            public Guid Id
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }
            /// <summary>
            /// Is the role has access to the entity? 
            /// </summary>
            [Field("HasAccess")]
            public bool HasAccess
            {
                get { return GetField<bool>(); }
                set { SetField(value); }
            }
            #endregion
        }
        #endregion
        #region Web Client Tasks
        public class WebClientTask : FieldObject, IWebClientTask
        {
            #region Public Methods
            /// <summary>
            /// Override this method to initialize all known fields to safe values.
            /// </summary>
            /// <remarks>
            /// This is useful if the client application wants to read a field that might have not
            /// been initialized. Otherwise, reading an unknown fields throws an exception.
            /// </remarks>
            public override void InitializeAllFields()
            {
                // Every field gets an empty value, so reading any property of a partly loaded task
                // returns the default rather than throwing.
                SetField("Path", "");
                SetField("Guid", Guid.Empty);
                SetField("Name", "");
                SetField("TaskType", Guid.Empty);
                SetField("TaskSubType", Guid.Empty);
                SetField("Context", "");
                SetField("IsSystemTask", false);
            }
            #endregion
            #region PField<T>

            /// <summary>
            /// Path to the task in the interface 
            /// </summary>
            [Field("Path")]
            public string Path
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// GUID of the web client task 
            /// </summary>
            [Field("Guid")]
            public Guid GuidValue
            {
                get { return GetField<Guid>("Guid"); }
                set { SetField(value, "Guid"); }
            }

            /// <summary>
            /// Name of task 
            /// </summary>
            [Field("Name")]
            public string Name
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Guid of the type to which the specific task belongs 
            /// </summary>
            [Field("TaskType")]
            public Guid TaskType
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Guid of the subtype to which the specific task belongs 
            /// </summary>
            [Field("TaskSubType")]
            public Guid TaskSubType
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Additional Data for this task 
            /// </summary>
            [Field("Context")]
            public string Context
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Flag that indicates if the task is hidden 
            /// </summary>
            [Field("IsSystemTask")]
            public bool IsSystemTask
            {
                get { return GetField<bool>(); }
                set { SetField(value); }
            }
            #endregion
        }
        #endregion
    }
}
