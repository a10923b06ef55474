using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents a privileged entity
    /// </summary>
    public class PrivilegedEntity : Entity, IPrivilegedEntity
    {
        #region Properties

        /// <summary>
        /// The camera archive viewing limitation
        /// </summary>
        [Field("ArchiveViewingLimitation"), FieldValidFlags(0x00040000)]
        public TimeSpan ArchiveViewingLimitation 
        {
            // This shares the 0x00040000 valid flag with the inheritance switch for the same
            // setting.
            get { return GetField<TimeSpan>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Auto log off time (format: hh:mm:ss)
        /// </summary>
        [Field("AutoLogOffDuration"), FieldValidFlags(0x00000002)]
        public TimeSpan AutoLogOffDuration
        {
            // The duration is a TimeSpan; the hh:mm:ss form applies only to its text
            // representation.
            get { return GetField<TimeSpan>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Auto log off time in minutes
        /// </summary>
        [Field("AutoLogOffDurationInMinutes"), FieldValidFlags(0x00000002)]
        public int AutoLogOffDurationInMinutes
        {
            // This field and AutoLogOffDuration are stored under separate field names. Setting one
            // here does not update the other.
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Domain
        /// </summary>
        [Field("Domain")]
        public string Domain
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Email address
        /// </summary>
        [Field("EmailAddress"), FieldValidFlags(0x00000002)]
        public string EmailAddress
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }
        
        /// <summary>
        /// Indicates if the camera archives viewing limitation is inherited from the user group
        /// </summary>
        [Field("InheritArchiveViewingLimitationFromUserGroup"), FieldValidFlags(0x00040000)]
        public bool InheritArchiveViewingLimitationFromUserGroup
        {
            // This flag and ArchiveViewingLimitation are separate fields. Changing one does not
            // change the other here.
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Specifies if burned media settings are inherited from the user group settings or not.
        /// </summary>
        [Field("InheritUserBurningConfigurationFromUserGroup"), FieldValidFlags(0x00040000)]
        public bool InheritUserBurningConfigurationFromUserGroup
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }
        
        /// <summary>
        /// Indicates if the user has administrator privileges
        /// </summary>
        [Field("IsAdministrator")]
        public bool IsAdministrator
        {
            // There is no setter, so administrator status can only be read through this model,
            // never assigned.
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Indicates if the auto log off duration is inherited from the user group
        /// </summary>
        [Field("IsAutoLogOffInherited"), FieldValidFlags(0x00000002)]
        public bool IsAutoLogOffInherited
        {
            // This is a separate field from the two duration fields and is set independently of
            // them.
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Indicates if the security level is inherited from the user group
        /// </summary>
        [Field("IsSecurityLevelInherited"), FieldValidFlags(0x00000002)]
        public bool IsSecurityLevelInherited
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }
        
        /// <summary>
        /// Fully qualified name, {domain}\{name}
        /// </summary>
        [Field("QualifiedName")]
        public string QualifiedName
        {
            // This is read-only. It is not rebuilt here when Domain changes.
            get { return GetField<string>(); }
        }

        /// <summary>
        /// Security level (min 0, max 255)
        /// </summary>
        [Field("SecurityLevel"), FieldValidFlags(0x00000002)]
        public byte SecurityLevel
        {
            // The byte type itself enforces the 0–255 range, so no extra bounds check is needed on
            // set.
            get { return GetField<byte>(); }
            set { SetField(value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entityType"></param>
        public PrivilegedEntity(string entityType) : base(entityType)
        {
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source"></param>
        public PrivilegedEntity(IEntity source) : base(source)
        {
            
        }

        #endregion

        #region Class NewtonsoftObjects

        /// <summary>
        /// IUserBurningConfiguration object
        /// </summary>
        public class UserBurningConfiguration : FieldObject, IUserBurningConfiguration
        {
            /// <summary>
            /// Displays the optional overlay
            /// </summary>
            [Field("IsEnabled")]
            public bool? IsEnabled
            {
                get { return GetField<bool?>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// The overlay's size of transparency
            /// </summary>
            [Field("Opacity")]
            public int? Opacity
            {
                get { return GetField<int?>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Overlay's image size
            /// </summary>
            [Field("Size")]
            public int? Size
            {
                get { return GetField<int?>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Includes the user name in the overlay to identify who exported the video
            /// </summary>
            [Field("IncludeUsername")]
            public bool? IncludeUsername 
            {
                get { return GetField<bool?>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Includes the camera name in the overlay to identify wich camera captured the video
            /// </summary>
            [Field("IncludeCameraName")]
            public bool? IncludeCameraName
            {
                get { return GetField<bool?>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Includes the station name in the overlay to identify wich video post generated the player
            /// </summary>
            [Field("IncludeWorkstation")]
            public bool? IncludeWorkstation
            {
                get { return GetField<bool?>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// The type of overlay stamped on the video
            /// </summary>
            [Field("OverlayType")]
            public string OverlayType
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Describes which orientation is applied to an mosaic
            /// </summary>
            [Field("MosaicOrientation")]
            public string MosaicOrientation
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Where the overlay is located
            /// </summary>
            [Field("OverlayPosition")]
            public string OverlayPosition
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            public override void InitializeAllFields()
            {
                // Every overlay field is reset to a non-null default, so a fresh object serializes
                // as "disabled" with zero sizes and empty strings rather than with missing values.
                SetField("IsEnabled", false);
                // Opacity and Size start at 0, not null, even though both properties are nullable.
                SetField("Opacity", 0);
                SetField("Size", 0);
                SetField("IncludeUsername", false);
                SetField("IncludeCameraName", false);
                SetField("IncludeWorkstation", false);
                // The string settings default to empty rather than null, so readers of a fresh
                // object get "" and not null.
                SetField("OverlayType", "");
                SetField("MosaicOrientation", "");
                SetField("OverlayPosition", "");
            }
        }

        /// <summary>
        /// Represents a PTZ priority of a entity
        /// </summary>
        public class PtzPriority : FieldObject, IPtzPriority
        {
            /// <summary>
            /// The PTZ task GUID
            /// </summary>
            [Field("Task")]
            public Guid Task
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// The entity priority on this PTZ task
            /// </summary>
            [Field("Priority")]
            public int Priority
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            public override void InitializeAllFields()
            {
                // Guid.Empty marks a priority that is not yet tied to any PTZ task.
                SetField("Task", Guid.Empty);
                // The starting priority is 0.
                SetField("Priority", 0);
            }
        }

        /// <summary>
        /// Represents a privilege of a entity
        /// </summary>
        public class Privilege : FieldObject, IPrivilege
        {
            /// <summary>
            /// The privilege GUID
            /// </summary>
            [Field("Id")]
            public Guid Id
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// The privilege state (granted or denied)
            /// </summary>
            [Field("State")]
            public string State
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// The privilege description
            /// </summary>
            [Field("Description")]
            public string Description
            {
                get { return GetField<string>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Set of parents that define this privilege state
            /// </summary>
            [Field("Parents")]
            public IList<Guid> Parents
            {
                // The list is read through the array accessor, not the scalar one. Set it through
                // SetFieldArray as well, to stay consistent.
                get { return GetFieldArray<Guid>(); }
                set { SetFieldArray(value); }
            }

            public override void InitializeAllFields()
            {
                // An initialized privilege has Guid.Empty as its id and empty state and
                // description strings.
                SetField("Id", Guid.Empty);
                SetField("State", "");
                SetField("Description", "");
                // Parents starts as an empty list rather than null, so callers can enumerate it
                // without a null check.
                SetFieldArray("Parents", new List<Guid>());
            }
        }

        #endregion

        #region Executable Methods

        /// <summary>
        /// Determines if the entity has the specified privilege on the specified entity
        /// </summary>
        /// <param name="privilege">Privilege to determine</param>
        /// <param name="entity">Entity GUID to determine if the user has the privilege on</param>
        /// <param name="token">Task cancellation token</param>
        /// <returns></returns>
        public Task<bool> IsPrivilegeGrantedAsync(Guid privilege, Guid entity, CancellationToken? token = null)
        {
            Func<IRestResponse, Task<bool>> responseHandler = (response) =>
            {
                // Both 200 and 201 count as success. Any other status returns false instead of
                // throwing, so false can mean either "not granted" or "the request did not
                // succeed".
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    var outputData = JObject.Parse(response.Body);
                    // The answer is read only from the "granted" member of the response body. The
                    // rest of the payload is ignored.
                    return Task.FromResult(outputData.SelectBoolToken("granted").Value);
                }

                // A non-success response is folded into false here. Callers that must tell a
                // denial from a failure cannot do so through this method.
                return Task.FromResult(false);
            };

            // The request body carries exactly two keys, "Privilege" and "Entity". Both are the
            // GUIDs passed in, sent unchanged, and Guid.Empty is not rejected.
            var req = new FieldObject();
            req.SetField("Privilege", privilege);
            req.SetField("Entity", entity);

            // The call is a POST even though it only reads. The parameters travel in the JSON body
            // rather than in the URL.
            return ExecuteRequestTransactionAsync("IsPrivilegeGranted", RestRequestHelper.HttpPostMethod, req.ToJson(), responseHandler, token);
        }

        /// <summary>
        /// Gets the partitions for which the user is an administrator
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        [FieldValidFlags(0x00000002)]
        public Task<ObservableCollection<IEntity>> GetPartitionAdminsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("PartitionAdmin", query: query);
        }

        /// <summary>
        /// Returns a collection of handled logical IDs by this user with his/her usergroups
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        [FieldValidFlags(0x00000002)]
        public Task<ObservableCollection<IEntity>> GetPartitionExceptionsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("PartitionExceptions", query: query);
        }

        /// <summary>
        /// Gets a collection of partitions logical IDs for which the user has individual privilege.
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        [FieldValidFlags(0x00000100)]
        public Task<ObservableCollection<IEntity>> GetPartitionUserAccessAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("PartitionUserAccess", query: query);
        }

        /// <summary>
        /// Gets all privileges explicitly set on the entity, including privileges inherited from the user group, but not recursively those privileges inherited from the parents
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00000002)]
        public Task<ObservableCollection<IPrivilege>> GetPrivilegesAsync()
        {
            // Privileges are keyed by their "Id" field. Keep this key name in step with the
            // Privilege class.
            return GetFieldObjectRelationAsync<Privilege, IPrivilege>("Privileges", "Id", false, true);
        }

        /// <summary>
        /// Gets the PTZ priorities
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00040000)]
        public Task<ObservableCollection<IPtzPriority>> GetPtzPrioritiesAsync()
        {
            // PTZ priorities are keyed by "Task", the GUID of the PTZ task.
            return GetFieldObjectRelationAsync<PtzPriority, IPtzPriority>("PtzPriorities", "Task", false, true);
        }

        /// <summary>
        /// Gets the PTZ priorities recursively, including the priorities inherited from the user, cardholder and user groups
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00040000)]
        public Task<ObservableCollection<IPtzPriority>> GetPtzPrioritiesRecursiveAsync()
        {
            // This is the same key and item type as the direct call, but the two boolean arguments
            // are the reverse of those in GetPtzPrioritiesAsync.
            return GetFieldObjectRelationAsync<PtzPriority, IPtzPriority>("PtzPrioritiesRecursive", "Task", true, false);
        }

        /// <summary>
        /// Gets all the alarms for which the specified user has been selected as a recipient.
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        [FieldValidFlags(0x00002000)]
        public Task<ObservableCollection<IEntity>> GetRelatedAlarmsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("RelatedAlarms", query: query);
        }

        /// <summary>
        /// Gets a collection of entities on which a user has control
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        [FieldValidFlags(0x00040000)]
        public Task<ObservableCollection<IEntity>> GetRemoteControllableAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("RemoteControllable", query: query);
        }

        /// <summary>
        /// Send message to the web application client
        /// </summary>
        /// <param name="message"></param>
        /// <param name="timeoutDuration"></param>
        /// <param name="token">Task cancellation token</param>
        /// <returns></returns>
        public Task<IRestResponse> SendMessageAsync(string message, int? timeoutDuration, CancellationToken? token = null)
        {
            // The handler passes the raw response through untouched, so the caller must check the
            // status code itself.
            Func<IRestResponse, Task<IRestResponse>> responseHandler = (response) => { return Task.FromResult(response); };

            var req = new FieldObject();
            // The message is set as given. A null or empty string is not checked and is sent as
            // is.
            req.SetField("Message", message);

            // When no timeout is given, the "TimeoutDuration" key is left out of the body entirely
            // rather than sent as null.
            if (timeoutDuration != null)
            {
                // The value is not range-checked here, so zero or a negative number is sent as
                // given.
                req.SetField("TimeoutDuration", timeoutDuration);
            }

            return ExecuteRequestTransactionAsync("SendMessage", RestRequestHelper.HttpPostMethod, req.ToJson(), responseHandler, token);
        }

        /// <summary>
        /// Gets the user's burning configuration
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00040000)]
        public Task<IUserBurningConfiguration> GetUserBurningConfigurationAsync()
        {
            // This returns a single configuration object rather than a collection, unlike the
            // other relation getters.
            return GetDataRelationAsync<UserBurningConfiguration, IUserBurningConfiguration>("UserBurningConfiguration", true);
        }

        /// <summary>
        /// Gets the user groups to which this entity is a part of (Defines the first level groups)
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        [FieldValidFlags(0x00000004)]
        public Task<ObservableCollection<IEntity>> GetUsergroupsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Usergroups", query: query);
        }

        /// <summary>
        /// Gets the user groups to which this entity is a part of (Get's recursive)
        /// </summary>
        /// <param name="query">Query data to apply before the request</param>
        /// <returns></returns>
        public Task<ObservableCollection<IEntity>> GetUsergroupsRecursiveAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("UsergroupsRecursive", query: query);
        }

        #endregion
    }
}
