/*
 * Models the system configuration entity for a REST client. Its scalar settings are read and
 * written through the base Entity's field store using GetField and SetField. Relation methods
 * fetch related collections or single values by a relation name string. Transaction methods send a
 * named GET or POST request and turn the response into a result through a callback. The nested
 * FieldObject classes give the shapes of the items these calls return or accept: activity trail
 * payloads sent by SendActivityTrailsAsync, and map providers, license usage, custom fields,
 * custom events and descriptors returned by the relation methods. Response handling differs by
 * method: the five Lpr list calls throw on any status but 200, IsPrivilegeLicenseSupportedAsync
 * returns false on any status but 200 and 201, and two calls hand back the raw response without
 * checking it.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Connection;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The attribute pairs the name "SystemConfigurations" with the interface and this class. The
    /// parameterless constructor passes the same string to the base, so a rename must change both
    /// places together.
    /// </summary>
    [EntityType("SystemConfigurations", typeof(ISystemConfigurationEntity), typeof(SystemConfigurationEntity))]
    public class SystemConfigurationEntity : Entity, ISystemConfigurationEntity
    {
        /// <summary>
        /// Like every settable scalar in this file, the getter reads and the setter writes through
        /// the base field store without passing a key. The setter wraps the value in a JToken by
        /// explicit cast before storing it.
        /// </summary>
        [Field]
        public bool EnhancedPtzOnAllNewUnit
        {
            get
            {
                return GetField<bool>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        /// <summary>
        /// This entity-level mapping type is stored separately from the MappingType field on each
        /// nested MapProvider. Writing one does not touch the other.
        /// </summary>
        [Field]
        public string MappingType
        {
            get
            {
                return GetField<string>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        public bool IsFirstRun
        {
            get
            {
                return GetField<bool>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        /// <summary>
        /// All eight int settings from here through SecurityLevel carry flag value 2.
        /// GetCustomDataTypesAsync carries the same value.
        /// </summary>
        [Field]
        [FieldValidFlags(2)]
        public int MaxImageFileSizeInKB
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int PasswordExpiryNotificationPeriod
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int PasswordMinCharacter
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int PasswordMinLowerCharacter
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int PasswordMinNumericalCharacter
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int PasswordMinSpecialCharacter
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int PasswordMinUpperCharacter
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        [Field]
        [FieldValidFlags(2)]
        public int SecurityLevel
        {
            get
            {
                return GetField<int>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        /// <summary>
        /// ThreatLevel and TotalActiveThreatLevelCount share the same flag value. ThreatLevel holds
        /// a Guid, which is stored through the same JToken cast as the scalar fields.
        /// </summary>
        [Field]
        [FieldValidFlags(8388608)]
        public System.Guid ThreatLevel
        {
            get
            {
                return GetField<System.Guid>();
            }
            set
            {
                SetField((JToken)value);
            }
        }

        /// <summary>
        /// There is no setter, so client code cannot assign this count: an assignment does not
        /// compile. The value is only read from whatever the field store holds.
        /// </summary>
        [Field]
        [FieldValidFlags(8388608)]
        public int TotalActiveThreatLevelCount
        {
            get
            {
                return GetField<int>();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SystemConfigurationEntity() : base("SystemConfigurations")
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SystemConfigurationEntity(IEntity source) : base(source)
        {
        }

        // Callable relation Methods
        public Task<ObservableCollection<IActivityTrailConfig>> GetActivityTrailsAsync()
        {
            // The first type argument is the nested ActivityTrailConfig class and the second is
            // the interface the returned collection exposes. The two booleans vary between
            // relation calls: true,true here; false,true for CustomDataTypes,
            // CustomEntityTypeDescriptors and CustomFields; false,false for CustomEvents;
            // true,false for LicenseUsage and MapProviders. Keep each call's pair when editing.
            return GetFieldObjectRelationAsync<ActivityTrailConfig, IActivityTrailConfig>("ActivityTrails", "Id", true, true);
        }
        /// <summary>
        /// This method is marked with flag value 2, the same value as the password and security
        /// settings above.
        /// </summary>
        [FieldValidFlags(2)]
        public Task<ObservableCollection<ICustomFieldTypeDescriptor>> GetCustomDataTypesAsync()
        {
            // The relation name is "CustomDataTypes". Its items are built as the nested
            // CustomFieldTypeDescriptor class, whose Id is a nullable int.
            return GetFieldObjectRelationAsync<CustomFieldTypeDescriptor, ICustomFieldTypeDescriptor>("CustomDataTypes", "Id", false, true);
        }
        /// <summary>
        /// This method shares flag value 536870912 with GetMapProvidersAsync.
        /// </summary>
        [FieldValidFlags(536870912)]
        public Task<ObservableCollection<ICustomEntityTypeDescriptor>> GetCustomEntityTypeDescriptorsAsync()
        {
            // Unlike the other collection relations, the item class comes from
            // CustomEntitiesManager rather than from the nested classes below.
            return GetFieldObjectRelationAsync<CustomEntitiesManager.CustomEntityTypeDescriptor, ICustomEntityTypeDescriptor>("CustomEntityTypeDescriptors", "Id", false, true);
        }
        [FieldValidFlags(16384)]
        public Task<ObservableCollection<ICustomEvent>> GetCustomEventsAsync()
        {
            // The items are the nested CustomEvent class, whose Id is an int rather than a Guid,
            // yet the relation still passes "Id" as its second argument.
            return GetFieldObjectRelationAsync<CustomEvent, ICustomEvent>("CustomEvents", "Id", false, false);
        }
        [FieldValidFlags(4096)]
        public Task<ObservableCollection<ICustomFieldConfig>> GetCustomFieldConfigAsync()
        {
            // The relation string is "CustomFields", not the method's own name. The string is what
            // is sent, so renaming the method changes nothing on the wire.
            return GetFieldObjectRelationAsync<CustomFieldConfig, ICustomFieldConfig>("CustomFields", "Id", false, true);
        }
        public Task<System.Guid> GetDefaultSystemMapAsync()
        {
            // Returns a single Guid rather than a collection, read from the "DefaultSystemMap"
            // relation with "Id" as the second argument.
            return GetDataRelationAsync<System.Guid>("DefaultSystemMap", "Id");
        }
        public Task<IRestResponse> FrozenSessionTestAsync(CancellationToken? token = null)
        {
            // Posts with a null body. The callback passes the response through untouched, so any
            // status, including an error, reaches the caller, who must inspect StatusCode. The
            // token defaults to null and is forwarded as given.
            return ExecuteRequestTransactionAsync<IRestResponse>("FrozenSessionTest", "POST", null, (response) =>
            {
                return Task.FromResult(response);
            }, token);
        }
        public Task<bool> IsPrivilegeLicenseSupportedAsync(Guid id, CancellationToken? token = null)
        {
            // Builds a one-field request body holding only the Guid under "Id", then serializes it
            // with ToJson for the POST below.
            FieldObject body = new FieldObject();
            body.SetField("Id", (JToken)id);
            return ExecuteRequestTransactionAsync<bool>("IsPrivilegeLicenseSupported", "POST", body.ToJson(), (response) =>
            {
                // Both 201 and 200 count as success here. In contrast, the Lpr list calls accept
                // only 200.
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is parsed as a JSON object and its "Supported" member is read as a
                    // boolean.
                    JObject match = JObject.Parse(response.Body);
                    return Task.FromResult(match.SelectBoolToken("Supported").Value);
                }
                // Any other status yields false instead of an exception. For example, a 404 or a
                // 500 returns false, so a caller cannot tell an unsupported privilege from a
                // failed request by the result alone.
                return Task.FromResult(default(bool));
            }, token);
        }
        public Task<IFieldObject> GetLicenseDetailsAsync()
        {
            // Uses the GetDataRelationAsync overload that returns one field object, built as
            // FieldObject and exposed as IFieldObject. Unlike GetDefaultSystemMapAsync, it passes
            // false instead of an "Id" argument.
            return GetDataRelationAsync<FieldObject, IFieldObject>("LicenseDetails", false);
        }
        public Task<ObservableCollection<ILicenseUsage>> GetLicenseUsageAsync()
        {
            // The items are the nested LicenseUsage class. Its Id field is a string, while the
            // relation still passes "Id" as the second argument.
            return GetFieldObjectRelationAsync<LicenseUsage, ILicenseUsage>("LicenseUsage", "Id", true, false);
        }
        public Task<List<IFieldObject>> GetLprAcceptReasonsAsync()
        {
            // The method takes no cancellation token. It passes default(CancellationToken?), so a
            // caller cannot cancel this request through this method.
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("LprAcceptReasons", "GET", null, (response) =>
            {
                // Only 200 is accepted. A 201 or 204 falls through to the throw below even though
                // both are success codes.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Reads the response body as a list of generic field objects rather than as a
                    // typed nested class.
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                }
                // The exception is built from the status code alone, so the response body does not
                // travel with it. Callers catching RestResponseException get the code but not any
                // server message.
                throw new RestResponseException(new RestResponse(response.StatusCode));
            }, default(CancellationToken?));
        }
        public Task<List<IFieldObject>> GetLprAnnotationFieldsDefinitionsAsync()
        {
            // Same pattern as GetLprAcceptReasonsAsync: a GET named
            // "LprAnnotationFieldsDefinitions", a list on 200, and RestResponseException on any
            // other status.
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("LprAnnotationFieldsDefinitions", "GET", null, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                }
                throw new RestResponseException(new RestResponse(response.StatusCode));
            }, default(CancellationToken?));
        }
        public Task<List<IFieldObject>> GetLprHotlistRejectReasonsAsync()
        {
            // Same GET-and-throw pattern, using the request name "LprHotlistRejectReasons".
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("LprHotlistRejectReasons", "GET", null, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                }
                throw new RestResponseException(new RestResponse(response.StatusCode));
            }, default(CancellationToken?));
        }
        public Task<List<IFieldObject>> GetLprOvertimetRejectReasonsAsync()
        {
            // Same GET-and-throw pattern. The request name sent is "LprOvertimeRejectReasons",
            // which is the string the server sees regardless of the method's spelling.
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("LprOvertimeRejectReasons", "GET", null, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                }
                throw new RestResponseException(new RestResponse(response.StatusCode));
            }, default(CancellationToken?));
        }
        public Task<List<IFieldObject>> GetLprPermitRejectReasonsAsync()
        {
            // Same GET-and-throw pattern, using the request name "LprPermitRejectReasons".
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("LprPermitRejectReasons", "GET", null, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                }
                throw new RestResponseException(new RestResponse(response.StatusCode));
            }, default(CancellationToken?));
        }
        /// <summary>
        /// This method shares flag value 536870912 with GetCustomEntityTypeDescriptorsAsync.
        /// </summary>
        [FieldValidFlags(536870912)]
        public Task<ObservableCollection<IMapProvider>> GetMapProvidersAsync()
        {
            // The items are the nested MapProvider class. Each MapProvider in turn holds a
            // MapServers list of nested MapServer items.
            return GetFieldObjectRelationAsync<MapProvider, IMapProvider>("MapProviders", "Id", true, false);
        }
        [FieldValidFlags(524288)]
        public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            // Returns plain entities through the Guid relation rather than typed field objects.
            // The optional query defaults to null and is passed through unchanged.
            return GetGuidRelationAsync("Members", "Id", false, query);
        }
        public Task<ObservableCollection<IEntity>> GetRootPartitionsAsync(IQueryFilter query = null)
        {
            // Uses the same Guid relation call as GetMembersAsync, but passes true where Members
            // passes false.
            return GetGuidRelationAsync("RootPartitions", "Id", true, query);
        }
        public Task<IRestResponse> SendActivityTrailsAsync(INewActivityTrail value, CancellationToken? token = null)
        {
            // The payload is the caller's INewActivityTrail serialized with ToJson, typically a
            // NewActivityTrail built and filled by the caller. As with FrozenSessionTestAsync, the
            // response is returned unchecked, so the caller must test its status.
            return ExecuteRequestTransactionAsync<IRestResponse>("SendActivityTrails", "POST", value.ToJson(), (response) =>
            {
                return Task.FromResult(response);
            }, token);
        }

        #region Sub Classes

        /// <summary>
        /// One entry in NewActivityTrail.Parameters. The Parameters getter builds each stored array
        /// element as this class.
        /// </summary>
        public class ActivityTrailParameter : FieldObject, IActivityTrailParameter
        {
            [Field]
            public string Value
            {
                get
                {
                    // String fields use the non-generic GetField overload, while bool, int and
                    // Guid fields use GetField<T>.
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool KeepCurrentFormat
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds both declared fields. Value starts as an empty string and KeepCurrentFormat as
            /// false, so a fresh parameter has both keys set before the caller fills them.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Value", (JToken)"");
                SetField("KeepCurrentFormat", (JToken)false);
            }
        }

        /// <summary>
        /// The payload posted by SendActivityTrailsAsync. It carries a template number, Guid
        /// references and string details, plus a list of parameters.
        /// </summary>
        public class NewActivityTrail : FieldObject, INewActivityTrail
        {
            [Field]
            public int TemplateId
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid ActivityType
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid Initiator
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid ImpactedEntity
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string MachineName
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string AppType
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public IList<IActivityTrailParameter> Parameters
            {
                get
                {
                    // Builds the list from the stored array, making each element a nested
                    // ActivityTrailParameter exposed through its interface. The setter replaces
                    // the stored array with the list it is given.
                    return GetFieldObjectArray<ActivityTrailParameter, IActivityTrailParameter>();
                }
                set
                {
                    SetFieldArray<IActivityTrailParameter>(value);
                }
            }

            [Field]
            public string AppVersion
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all eight fields. Ints start at 0, Guids at Guid.Empty, strings as empty
            /// strings, and Parameters as an empty list.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("TemplateId", (JToken)0);
                SetField("ActivityType", (JToken)System.Guid.Empty);
                SetField("Initiator", (JToken)System.Guid.Empty);
                SetField("ImpactedEntity", (JToken)System.Guid.Empty);
                SetField("MachineName", (JToken)"");
                SetField("AppType", (JToken)"");
                // Parameters starts as an empty list rather than null, so a freshly initialized
                // trail serializes with an empty array under that key.
                SetFieldArray<IActivityTrailParameter>("Parameters", new List<IActivityTrailParameter>());
                SetField("AppVersion", (JToken)"");
            }
        }

        /// <summary>
        /// One server entry inside MapProvider.MapServers. All six fields are plain get/set pairs
        /// over the field store.
        /// </summary>
        public class MapServer : FieldObject, IMapServer
        {
            [Field]
            public string Name
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string ServerUrl
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Username
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid UniqueId
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Password
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool UseAuthentication
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all six fields. Strings start empty, UniqueId starts as Guid.Empty and
            /// UseAuthentication as false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Name", (JToken)"");
                SetField("ServerUrl", (JToken)"");
                SetField("Username", (JToken)"");
                SetField("UniqueId", (JToken)System.Guid.Empty);
                SetField("Password", (JToken)"");
                SetField("UseAuthentication", (JToken)false);
            }
        }

        /// <summary>
        /// An item of the collection returned by GetMapProvidersAsync. It holds scalar provider
        /// settings plus a nested list of MapServer entries.
        /// </summary>
        public class MapProvider : FieldObject, IMapProvider
        {
            [Field]
            public string Name
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid Type
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string LicenseKey
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool SupportLicense
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool InvertCoordinates
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool IsCustom
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool IsDefault
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// MaxZoom is stored as an int and starts at 0 after InitializeAllFields.
            /// </summary>
            [Field]
            public int MaxZoom
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Projection
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid ProviderId
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string UrlAddress
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string UrlFormat
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool UseAuthentication
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Username
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Password
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public IList<IMapServer> MapServers
            {
                get
                {
                    // Builds the list from the stored array, making each element a nested
                    // MapServer. The setter writes the given list back as the stored array.
                    return GetFieldObjectArray<MapServer, IMapServer>();
                }
                set
                {
                    SetFieldArray<IMapServer>(value);
                }
            }

            /// <summary>
            /// This is the provider's own mapping type, distinct from the MappingType field on the
            /// outer entity.
            /// </summary>
            [Field]
            public string MappingType
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all seventeen declared fields. MapServers starts as an empty list and the rest
            /// start as empty strings, false, 0 or Guid.Empty by type.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Name", (JToken)"");
                SetField("Type", (JToken)System.Guid.Empty);
                SetField("LicenseKey", (JToken)"");
                SetField("SupportLicense", (JToken)false);
                SetField("InvertCoordinates", (JToken)false);
                SetField("IsCustom", (JToken)false);
                SetField("IsDefault", (JToken)false);
                SetField("MaxZoom", (JToken)0);
                SetField("Projection", (JToken)"");
                SetField("ProviderId", (JToken)System.Guid.Empty);
                SetField("UrlAddress", (JToken)"");
                SetField("UrlFormat", (JToken)"");
                SetField("UseAuthentication", (JToken)false);
                SetField("Username", (JToken)"");
                SetField("Password", (JToken)"");
                SetFieldArray<IMapServer>("MapServers", new List<IMapServer>());
                SetField("MappingType", (JToken)"");
            }
        }

        /// <summary>
        /// An item of the collection returned by GetLicenseUsageAsync. Id, Type and Value are
        /// strings here, while Current and Max are ints.
        /// </summary>
        public class LicenseUsage : FieldObject, ILicenseUsage
        {
            [Field]
            public string Id
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Description
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Type
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Value
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public int Current
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public int Max
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool Active
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all seven fields. Current and Max both start at 0 and Active starts as false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", (JToken)"");
                SetField("Description", (JToken)"");
                SetField("Type", (JToken)"");
                SetField("Value", (JToken)"");
                SetField("Current", (JToken)0);
                SetField("Max", (JToken)0);
                SetField("Active", (JToken)false);
            }
        }

        /// <summary>
        /// An item of the GetCustomFieldConfigAsync collection. Its Id and Owner are Guids, and it
        /// holds naming, grouping and flag fields for one custom field.
        /// </summary>
        public class CustomFieldConfig : FieldObject, ICustomFieldConfig
        {
            [Field]
            public string EntityType
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Name
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string DefaultValue
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string GroupName
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public int GroupPriority
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid Id
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool Mandatory
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool Unique
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool ShowInReports
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string ValueType
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid Owner
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool IsReadOnly
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Although named like GetCustomDataTypesAsync, this field is a single int, not a
            /// collection of descriptors.
            /// </summary>
            [Field]
            public int CustomDataTypes
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all thirteen fields by type. Strings start empty, ints at 0, Guids at
            /// Guid.Empty and bools at false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("EntityType", (JToken)"");
                SetField("Name", (JToken)"");
                SetField("DefaultValue", (JToken)"");
                SetField("GroupName", (JToken)"");
                SetField("GroupPriority", (JToken)0);
                SetField("Id", (JToken)System.Guid.Empty);
                SetField("Mandatory", (JToken)false);
                SetField("Unique", (JToken)false);
                SetField("ShowInReports", (JToken)false);
                SetField("ValueType", (JToken)"");
                SetField("Owner", (JToken)System.Guid.Empty);
                SetField("IsReadOnly", (JToken)false);
                SetField("CustomDataTypes", (JToken)0);
            }
        }

        /// <summary>
        /// An item of the GetCustomEventsAsync collection. Its Id is an int and its Role and
        /// RoleSubType are Guids.
        /// </summary>
        public class CustomEvent : FieldObject, ICustomEvent
        {
            [Field]
            public int Id
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Name
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid Role
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public System.Guid RoleSubType
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string SupportedEntityType
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all five fields. Id starts at 0, Name and SupportedEntityType as empty
            /// strings, and both Guids as Guid.Empty.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", (JToken)0);
                SetField("Name", (JToken)"");
                SetField("Role", (JToken)System.Guid.Empty);
                SetField("RoleSubType", (JToken)System.Guid.Empty);
                SetField("SupportedEntityType", (JToken)"");
            }
        }

        /// <summary>
        /// An item of the GetCustomDataTypesAsync collection. It holds a nullable int Id, text
        /// fields and a list of string values.
        /// </summary>
        public class CustomFieldTypeDescriptor : FieldObject, ICustomFieldTypeDescriptor
        {
            [Field]
            public int? Id
            {
                get
                {
                    // The Id is declared as a nullable int and read with GetField<int?>, unlike
                    // the plain int Ids of CustomEvent.
                    return GetField<int?>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Name
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Description
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string DataType
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public IList<string> Values
            {
                get
                {
                    // Values is a plain string array read with GetFieldArray<string>, not a list
                    // of field objects.
                    return GetFieldArray<string>();
                }
                set
                {
                    SetFieldArray<string>(value);
                }
            }

            /// <summary>
            /// Seeds all five fields. Id is set to 0, not null, so a freshly initialized descriptor
            /// reports 0 even though the property is nullable. Values starts as an empty list.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", (JToken)0);
                SetField("Name", (JToken)"");
                SetField("Description", (JToken)"");
                SetField("DataType", (JToken)"");
                SetFieldArray<string>("Values", new List<string>());
            }
        }

        /// <summary>
        /// An item of the GetActivityTrailsAsync collection. It pairs a Guid Id and an Enabled flag
        /// with an int DescriptionId and the Description text.
        /// </summary>
        public class ActivityTrailConfig : FieldObject, IActivityTrailConfig
        {
            [Field]
            public System.Guid Id
            {
                get
                {
                    return GetField<System.Guid>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public bool Enabled
            {
                get
                {
                    return GetField<bool>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public int DescriptionId
            {
                get
                {
                    return GetField<int>();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            [Field]
            public string Description
            {
                get
                {
                    return GetField();
                }
                set
                {
                    SetField((JToken)value);
                }
            }

            /// <summary>
            /// Seeds all four fields. Id starts as Guid.Empty, Enabled as false, DescriptionId at 0
            /// and Description as an empty string.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", (JToken)System.Guid.Empty);
                SetField("Enabled", (JToken)false);
                SetField("DescriptionId", (JToken)0);
                SetField("Description", (JToken)"");
            }
        }

        #endregion
    }
}
