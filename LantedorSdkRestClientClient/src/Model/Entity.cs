/*
 * Models one entity of the REST service as a field-backed object: each property reads or writes a
 * named JSON field through the inherited GetField and SetField, and the nested FieldObject classes
 * give shape to the items its relations return or accept. A new instance starts with the
 * collection path v2/Entities, and once fields carrying a non-empty Id are loaded, FieldLoaded
 * moves BaseUri to that entity's own path. Relation getters turn service data into collections or
 * single objects of the nested types. Actions such as maintenance, health events and generic
 * requests send a JSON body and map the response in a callback. HasPrivilegesAsync reads and fills
 * an optional SecurityCache keyed by entity Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Connection;

using Newtonsoft.Json.Linq;
using System.Net;
using Lantedor.Sdk.Rest.Client.Client.Model;
namespace Lantedor.Sdk.Rest.Client.Client.Model
{    

    #region Classes

    /// <summary>
    /// Registers Entity as the concrete type for IEntity under the type name "None"; every property
    /// below is a thin wrapper over a field stored under the name given in its Field attribute.
    /// </summary>
    [EntityType("None", typeof(IEntity), typeof(Entity))]
    public class Entity : RestObject, IEntity
    {
        #region Properties

		/// <summary>
		/// Properties with only a getter can be read here but not set through this class, so fields
		/// such as Id, CreationTime or IsFederated come only from loaded service data.
		/// </summary>
		[Field("CanDiagnose")]
		public bool CanDiagnose => GetField<bool>("CanDiagnose");

		[Field("CreationTime")]
		public DateTime CreationTime => GetField<DateTime>("CreationTime");

		[Field("CustomIconId")]
		public Guid CustomIconId => GetField<Guid>("CustomIconId");

		[Field("DefaultPartition")]
		public Guid DefaultPartition
		{
			get => GetField<Guid>("DefaultPartition");
			// Guid has an explicit Newtonsoft conversion to JToken, so the value is stored as a
			// JSON value; SetField gets no key here, unlike the CustomIcon setter, which passes
			// one.
			set => SetField((JToken)value);
		}

		[Field("Description")]
		[FieldValidFlags(131072)]
		public string Description
		{
			// The non-generic GetField is used for every string-typed field, while the other types
			// go through GetField<T>.
			get => GetField("Description");
			set => SetField((JToken)value);
		}

		[Field("EntityType")]
		public string EntityType
		{
			get => GetField("EntityType");
			set => SetField((JToken)value);
		}

		[Field("FederationLogicalParent")]
		public Guid FederationLogicalParent => GetField<Guid>("FederationLogicalParent");

		[Field("HiddenFromUI")]
		public bool HiddenFromUI
		{
			get => GetField<bool>("HiddenFromUI");
			set => SetField((JToken)value);
		}

		[Field("Id")]
		public Guid Id => GetField<Guid>("Id");

		[Field("IsCopyConfigSupported")]
		public bool IsCopyConfigSupported => GetField<bool>("IsCopyConfigSupported");

		[Field("IsDeletable")]
		public bool IsDeletable => GetField<bool>("IsDeletable");

		[Field("IsFederated")]
		public bool IsFederated => GetField<bool>("IsFederated");

		[Field("IsImportedFromExternalSystem")]
		[FieldValidFlags(131072)]
		public bool IsImportedFromExternalSystem => GetField<bool>("IsImportedFromExternalSystem");

		[Field("IsLogicalEntity")]
		public bool IsLogicalEntity => GetField<bool>("IsLogicalEntity");

		[Field("IsOwnedByPlugin")]
		[FieldValidFlags(131072)]
		public bool IsOwnedByPlugin => GetField<bool>("IsOwnedByPlugin");

		[Field("IsReadOnly")]
		[FieldValidFlags(131072)]
		public bool IsReadOnly => GetField<bool>("IsReadOnly");

		[Field("IsSynchronizedFromPlugin")]
		[FieldValidFlags(131072)]
		public bool IsSynchronizedFromPlugin => GetField<bool>("IsSynchronizedFromPlugin");

		[Field("IsSynchronizing")]
		[FieldValidFlags(67108864)]
		public bool IsSynchronizing
		{
			get => GetField<bool>("IsSynchronizing");
			set => SetField((JToken)value);
		}

		[Field("IsVirtualChild")]
		[FieldValidFlags(131072)]
		public bool IsVirtualChild => GetField<bool>("IsVirtualChild");

		[Field("LocalName")]
		public string LocalName => GetField("LocalName");

		[Field("LogicalId")]
		[FieldValidFlags(131072)]
		public int? LogicalId
		{
			// The field is nullable, so a missing or null JSON value can surface as null instead
			// of a default number; the JToken cast also accepts null on write.
			get => GetField<int?>("LogicalId");
			set => SetField((JToken)value);
		}

		[Field("Maintenance")]
		public bool Maintenance
		{
			get => GetField<bool>("Maintenance");
			set => SetField((JToken)value);
		}

		[Field("MaintenanceEndTime")]
		public DateTime MaintenanceEndTime => GetField<DateTime>("MaintenanceEndTime");

		[Field("MaintenanceReason")]
		public string MaintenanceReason => GetField("MaintenanceReason");

		[Field("MaxNameLength")]
		public int MaxNameLength => GetField<int>("MaxNameLength");

		[Field("Name")]
		[FieldValidFlags(131072)]
		public string Name
		{
			get => GetField("Name");
			set => SetField((JToken)value);
		}

		[Field("NameDependsOnOtherEntity")]
		[FieldValidFlags(131072)]
		public bool NameDependsOnOtherEntity => GetField<bool>("NameDependsOnOtherEntity");

		[Field("NetworkParent")]
		public Guid NetworkParent => GetField<Guid>("NetworkParent");

		[Field("OriginalDirectory")]
		public string OriginalDirectory
		{
			get => GetField("OriginalDirectory");
			set => SetField((JToken)value);
		}

		[Field("OriginalId")]
		public Guid OriginalId
		{
			get => GetField<Guid>("OriginalId");
			set => SetField((JToken)value);
		}

		[Field("OriginalName")]
		public string OriginalName
		{
			get => GetField("OriginalName");
			set => SetField((JToken)value);
		}

		[Field("OwnerMasterApplication")]
		public Guid OwnerMasterApplication
		{
			get => GetField<Guid>("OwnerMasterApplication");
			set => SetField((JToken)value);
		}

		[Field("OwnerMasterRole")]
		public Guid OwnerMasterRole
		{
			get => GetField<Guid>("OwnerMasterRole");
			set => SetField((JToken)value);
		}

		[Field("OwnerMasterRoleType")]
		public string OwnerMasterRoleType => GetField("OwnerMasterRoleType");

		[Field("OwnerMasterRoleTypeId")]
		public Guid OwnerMasterRoleTypeId => GetField<Guid>("OwnerMasterRoleTypeId");

		[Field("RunningState")]
		[FieldValidFlags(32)]
		public string RunningState
		{
			get => GetField("RunningState");
			set => SetField((JToken)value);
		}

		[Field("Shared")]
		public bool Shared
		{
			get => GetField<bool>("Shared");
			set => SetField((JToken)value);
		}

		[Field("SharedOverride")]
		public bool SharedOverride => GetField<bool>("SharedOverride");

		[Field("SupportsMembership")]
		[FieldValidFlags(131072)]
		public bool SupportsMembership => GetField<bool>("SupportsMembership");

		[Field("Synchronised")]
		public bool Synchronised => GetField<bool>("Synchronised");

		/// <summary>
		/// Relation calls are allowed only once an Id field exists, so a freshly constructed Entity
		/// that was never loaded or saved reports false.
		/// </summary>
		public override bool CanExecuteRelations => !HasField("Id") ? false : true;


	/// <summary>
	/// Optional privilege cache used by HasPrivilegesAsync; when it is null, the null-conditional
	/// calls skip both lookup and insertion, and every check goes to the service.
	/// </summary>
	internal SecurityCache SecurityCache { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Starts at the collection path; FieldLoaded replaces it with the per-entity path once an
		/// Id is known.
		/// </summary>
		public Entity()
			: base("v2/Entities")
		{
		}

		/// <summary>
		/// Goes through the EntityType setter, so the type is stored as a field and is sent with
		/// the object like any other field.
		/// </summary>
		public Entity(string entityType)
			: this()
		{
			EntityType = entityType;
		}

		public Entity(IEntity source)
			: this()
		{
			// The IEntity argument cannot bind to LoadFrom(Entity) below, so this call resolves to
			// an inherited LoadFrom overload.
			LoadFrom(source);
		}

		public void LoadFrom(Entity source)
		{
			base.LoadFrom(source);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs after fields are loaded: a non-empty Id, for example 3f2a…, gives BaseUri
		/// "v2/Entities/3f2a…", while Guid.Empty leaves BaseUri unchanged, so an entity without an
		/// Id keeps addressing the collection.
		/// </summary>
		protected override void FieldLoaded()
		{
			var guid = GetField<Guid>("Id");
			if (guid != Guid.Empty)
			{
				BaseUri = $"v2/Entities/{guid}";
			}
		}

		/// <summary>
		/// Reloads all the members of the object.
		/// </summary>
		/// <param name="clearRelationOnly">
		/// If true, the object will not be updated with the last values.
		///	It will just clear the object's relations.</param>
		public async Task ReloadAsync(bool clearRelationOnly = false)
		{
			// Reloading will also clear relations if any
			if (!clearRelationOnly)
			{
				// Only refresh the fields that were loaded
				var fields = AllFieldsKey.ToArray();

				// Requests a fresh copy of this entity by its Id, limited to the keys already
				// present, and copies it in through LoadFrom; Id must therefore be loaded before a
				// full reload.
				Entity newLoaded = await Client.GetEntityAsync<Entity>(Id, fields).ConfigureAwait(false);
				LoadFrom(newLoaded);
			}
			// Runs in both branches, after any reload, so relations cached before the call are
			// always dropped.
			ClearRelations();
		}

		#endregion

		/// <summary>
		/// Describes one health event posted by SendHealthEventsAsync; the properties map directly
		/// to fields of the same names.
		/// </summary>
		public class HealthEvent : FieldObject, IHealthEvent
        {

            [Field("HealthEventType")]
            public string HealthEventType
            {
                get => GetField("HealthEventType");
                set => SetField((JToken)value);
            }

            [Field("Timestamp")]
            public DateTime Timestamp
            {
                get => GetField<DateTime>("Timestamp");
                set => SetField((JToken)value);
            }

            [Field("Description")]
            public string Description
            {
                get => GetField("Description");
                set => SetField((JToken)value);
            }

            [Field("Timezone")]
            public string Timezone
            {
                get => GetField("Timezone");
                set => SetField((JToken)value);
            }

            [Field("ObserverGuid")]
            public Guid ObserverGuid
            {
                get => GetField<Guid>("ObserverGuid");
                set => SetField((JToken)value);
            }

            [Field("ObserverSourceType")]
            public string ObserverSourceType
            {
                get => GetField("ObserverSourceType");
                set => SetField((JToken)value);
            }

            [Field("ObserverServerName")]
            public string ObserverServerName
            {
                get => GetField("ObserverServerName");
                set => SetField((JToken)value);
            }

            /// <summary>
            /// Gives every field a neutral default, with empty strings, DateTime.MinValue and
            /// Guid.Empty, so a new event carries all keys even before callers set them.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("HealthEventType", (JToken)"");
                SetField("Timestamp", DateTime.MinValue);
                SetField("Description", (JToken)"");
                SetField("Timezone", (JToken)"");
                SetField("ObserverGuid", Guid.Empty);
                SetField("ObserverSourceType", (JToken)"");
                SetField("ObserverServerName", (JToken)"");
            }
        }

        /// <summary>
        /// A tree node: Areas holds child nodes of the same type, so a node can describe a nested
        /// area hierarchy such as the one GetRecursiveParentAreaAsync returns.
        /// </summary>
        public class EntityNode : FieldObject, IEntityNode
        {

            [Field("Id")]
            public Guid Id
            {
                get => GetField<Guid>("Id");
                set => SetField((JToken)value);
            }

            [Field("Name")]
            public string Name
            {
                get => GetField("Name");
                set => SetField((JToken)value);
            }

            [Field("EntityType")]
            public string EntityType
            {
                get => GetField("EntityType");
                set => SetField((JToken)value);
            }

            [Field("Areas")]
            public IList<IEntityNode> Areas
            {
                // Each element of the Areas array is built as an EntityNode and exposed through
                // IEntityNode, which is what makes the structure recursive.
                get => GetFieldObjectArray<EntityNode, IEntityNode>();
                set => SetFieldArray<IEntityNode>(value);
            }

            public override void InitializeAllFields()
            {
                SetField("Id", Guid.Empty);
                SetField("Name", (JToken)"");
                SetField("EntityType", (JToken)"");
                // Starts Areas as an empty list rather than leaving the key absent, so a new node
                // serializes with an empty array.
                SetFieldArray<IEntityNode>("Areas", new List<IEntityNode>());
            }
        }

        public async Task<ObservableCollection<ICustomField>> GetCustomFieldValuesAsync()
		{
			// Reads the CustomFieldValues relation as CustomField objects, using "Id" as the key
			// field of each item.
			return await GetFieldObjectRelationAsync<CustomField, ICustomField>("CustomFieldValues", "Id").ConfigureAwait(false);
		}

		public async Task<ICustomIcon> GetCustomIconAsync()
		{
			// Returns a single related object, not a collection, built as a CustomIcon.
			return await GetDataRelationAsync<CustomIcon, ICustomIcon>("CustomIcon").ConfigureAwait(false);
		}

		[FieldValidFlags(268435456)]
		public async Task<ObservableCollection<IEntity>> GetInformationProvidersAsync(IQueryFilter query = null)
		{
			// Returns related entities identified by their "Id" values; the optional query filter
			// is passed through unchanged, and null means no filter.
			return await GetGuidRelationAsync("InformationProviders", "Id", query: query).ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<ObservableCollection<IEntity>> GetLinkedMapsAsync(IQueryFilter query = null)
		{
			return await GetGuidRelationAsync("LinkedMaps", "Id", query: query).ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<ObservableCollection<IEntity>> GetPartitionsAsync(IQueryFilter query = null)
		{
			return await GetGuidRelationAsync("Partitions", "Id", query: query).ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<IFileCacheItem> AddFilesCacheAsync(Guid id, IFileCacheItem value)
		{
			// Sends the item with POST to FilesCache/{id} under this entity and returns the item
			// built from the result as a FileCacheItem.
			return await UpdateDataRelation2Async<FileCacheItem, IFileCacheItem>($"FilesCache/{id}", "POST", value: value).ConfigureAwait(false);
		}

		public async Task<IRestResponse> DeleteFilesCacheAsync(Guid id)
		{
			// The relation call's result is discarded, and callers receive a locally built
			// response with status OK.
			await UpdateDataRelation2Async<FileCacheItem, IFileCacheItem>($"FilesCache/{id}", "DELETE").ConfigureAwait(false);
			return new RestResponse(HttpStatusCode.OK);
		}

		public async Task<IFileCacheItem> GetFilesCacheAsync(Guid id)
		{
			// Reads the cached file entry for the given id as a FileCacheItem.
			return await GetDataRelationAsync<FileCacheItem, IFileCacheItem>($"FilesCache/{id}").ConfigureAwait(false);
		}

		public async Task<IRestResponse> EnableMaintenanceAsync(DateTime? endTime, string reason, CancellationToken? token = default(CancellationToken?))
		{
			// Builds the request body: EndTime is added only when a value is supplied, so a null
			// endTime leaves that key out entirely, while Reason is always written, even when it
			// is null.
			FieldObject fieldObject = new FieldObject();
			if (endTime.HasValue)
			{
				fieldObject.SetField("EndTime", endTime);
			}
			fieldObject.SetField("Reason", (JToken)reason);
			// Sends PUT to EnableMaintenance; the callback hands the raw response back unchanged,
			// so callers must check the status themselves.
			return await ExecuteRequestTransactionAsync<IRestResponse>("EnableMaintenance", "PUT", fieldObject.ToJson(), (IRestResponse response) => Task.FromResult(response), token).ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<List<Guid>> GetEntityPrivilegesAsync()
		{
			// Uses ParsePrivilegesResponse, so a non-OK status throws here, whereas
			// HasPrivilegesAsync turns the same kind of failure into false.
			return await ExecuteRequestTransactionAsync<List<Guid>>("EntityPrivileges", "GET", null, ParsePrivilegesResponse).ConfigureAwait(false);
		}

		public async Task<IRestResponse> SendHealthEventsAsync(List<IHealthEvent> value, CancellationToken? token = default(CancellationToken?))
		{
			// The list is serialized with JArray.FromObject and posted as the body of
			// SendHealthEvents; the response is returned as is.
			return await ExecuteRequestTransactionAsync<IRestResponse>("SendHealthEvents", "POST", JArray.FromObject(value), (IRestResponse response) => Task.FromResult(response), token).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// A cached file entry whose binary content travels as Base64 text in the Data field.
		/// </summary>
		public class FileCacheItem : FieldObject, IFileCacheItem
        {
            [Field("Data")]
            public byte[] Data
            {
                get
                {
                    // Decodes on every read: a stored "AQID" yields the bytes {1, 2, 3}, and the
                    // empty string set by InitializeAllFields yields an empty array.
                    var encodedBytes = GetField("Data");
                    return Convert.FromBase64String(encodedBytes);
                }
                set
                {
                    // Encodes on every write, so {1, 2, 3} is stored as "AQID";
                    // Convert.ToBase64String throws on a null array.
                    var encodedString = Convert.ToBase64String(value);
                    SetField((JToken)encodedString);
                }
            }

            [Field("Context")]
            public string Context
            {
                get => GetField("Context");
                set => SetField((JToken)value);
            }

            [Field("LocalFilePath")]
            public string LocalFilePath
            {
                get => GetField("LocalFilePath");
                set => SetField((JToken)value);
            }

            [Field("RelatedEntityGuid")]
            public Guid RelatedEntityGuid
            {
                get => GetField<Guid>("RelatedEntityGuid");
                set => SetField((JToken)value);
            }

            [Field("FileGuid")]
            public Guid FileGuid
            {
                get => GetField<Guid>("FileGuid");
                set => SetField((JToken)value);
            }

            [Field("FileLength")]
            public long FileLength
            {
                get => GetField<long>("FileLength");
                set => SetField((JToken)value);
            }

            [Field("LastAccessTimeUtc")]
            public DateTime LastAccessTimeUtc
            {
                get => GetField<DateTime>("LastAccessTimeUtc");
                set => SetField((JToken)value);
            }

            [Field("Extension")]
            public string Extension
            {
                get => GetField("Extension");
                set => SetField((JToken)value);
            }

            public override void InitializeAllFields()
            {
                SetField("Data", (JToken)"");
                SetField("Context", (JToken)"");
                SetField("LocalFilePath", (JToken)"");
                SetField("RelatedEntityGuid", Guid.Empty);
                SetField("FileGuid", Guid.Empty);
                // FileLength starts as a JSON null rather than 0, unlike the empty or zero
                // defaults of the other fields.
                SetField("FileLength", (JToken)null);
                SetField("LastAccessTimeUtc", DateTime.MinValue);
                SetField("Extension", (JToken)"");
            }
        }

        public virtual async Task<ObservableCollection<IDiagnostic>> GetDiagnosticsAsync()
		{
			// Virtual so a derived entity type can supply its own diagnostics; the base reads the
			// Diagnostics relation keyed by "Id".
			return await GetFieldObjectRelationAsync<Diagnostic, IDiagnostic>("Diagnostics", "Id").ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// One diagnostic result with three text fields, all defaulting to empty strings.
		/// </summary>
		public class Diagnostic : FieldObject, IDiagnostic
        {

            [Field("Result")]
            public string Result
            {
                get => GetField("Result");
                set => SetField((JToken)value);
            }

            [Field("Message")]
            public string Message
            {
                get => GetField("Message");
                set => SetField((JToken)value);
            }

            [Field("Details")]
            public string Details
            {
                get => GetField("Details");
                set => SetField((JToken)value);
            }

            public override void InitializeAllFields()
            {
                SetField("Result", (JToken)"");
                SetField("Message", (JToken)"");
                SetField("Details", (JToken)"");
            }
        }

        public async Task<ObservableCollection<IEntity>> GetSafeMembersAsync(IQueryFilter query = null)
		{
			string entityType = EntityType;
			string[] membershipTypes =
			{
				"SystemConfigurations",
				"Areas",
				"Doors",
				"CardholderGroups",
				"Elevators",
				"Zones",
				"CustomEntities",
				"Devices",
				"IntrusionAreas",
				"Partitions",
				"UserGroups"
			};
			// Only these entity types are asked for members; the comparison ignores case, so
			// "doors" matches "Doors", and a null EntityType matches nothing.
			if (membershipTypes.Any(type => string.Equals(entityType, type, StringComparison.InvariantCultureIgnoreCase)))
			{
				return await GetGuidRelationAsync("Members", "Id", query: query).ConfigureAwait(continueOnCapturedContext: false);
			}
			// For any other type the method returns null rather than an empty collection, so
			// callers must check for null before iterating.
			return null;
		}

		public async Task<ObservableCollection<IEntity>> GetAreasAsync(IQueryFilter query = null)
		{
			return await GetGuidRelationAsync("Areas", "Id", query: query).ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<IFieldObject> GetCopyConfigDataTemplateAsync()
		{
			// The template comes back as a plain FieldObject, so its keys are whatever the service
			// returns and are not bound to typed properties.
			return await GetDataRelationAsync<FieldObject, IFieldObject>("CopyConfig").ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<List<EventInfo>> GetSupportedEventsAsync()
		{
			// Forwards to the static overload with this entity's client and its current EntityType
			// field.
			return await GetSupportedEventsAsync(Client, EntityType).ConfigureAwait(continueOnCapturedContext: false);
		}

		public static async Task<List<EventInfo>> GetSupportedEventsAsync(ISecurityCenterClient client, string entityType)
		{
			// Builds the path by concatenation: type "Door" gives "v2/Entities/Door/Events". The
			// request goes straight to client.Rest, outside any transaction.
			IRestResponse response = await client.Rest.ExecuteRequestAsync("v2/Entities/" + entityType + "/Events", "GET", null).ConfigureAwait(continueOnCapturedContext: false);
			// Any status other than 200 throws, including other success codes.
			if (response.StatusCode != HttpStatusCode.OK)
			{
				throw new RestResponseException(response);
			}
			List<EventInfo> list = new List<EventInfo>();
			JArray array = response.GetArray();
			foreach (JToken item in array)
			{
				EventInfo info = new EventInfo();
				// Each array element is cast to JObject, so an element that is not a JSON object
				// throws InvalidCastException.
				info.LoadFields((JObject)item);
				list.Add(info);
			}
			return list;
		}

        public async Task<ObservableCollection<IEntityNode>> GetRecursiveParentAreaAsync()
		{
			// Reads the RecursiveParentAreas relation as EntityNode trees keyed by "Id".
			return await GetFieldObjectRelationAsync<EntityNode, IEntityNode>("RecursiveParentAreas", "Id").ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<string> SendRequestAsync(IFieldObject value, CancellationToken? token = default(CancellationToken?))
		{
			Func<IRestResponse, Task<string>> func = delegate(IRestResponse response)
			{
				// Both 201 and 200 count as success and yield the response body; every other
				// status yields null instead of an exception.
				return (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK) ?
				Task.FromResult(response.Body) : Task.FromResult((string)null);
			};
			return await ExecuteRequestTransactionAsync("SendRequest", "POST", value.ToJson(), func, token).ConfigureAwait(continueOnCapturedContext: false);
		}

		public async Task<string> SendRequestAsync(JObject value, CancellationToken? token = default(CancellationToken?))
		{
			FieldObject request = new FieldObject();
			// Wraps the raw JSON in a FieldObject so it can reuse the FieldObject overload and its
			// status handling.
			request.LoadFields(value);
			return await SendRequestAsync(request, token).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// Sends a request with a specified return type T. The request should be JSON body.
		/// If the request does not have a return type, use SendRequestAsync(JObject value).
		/// </summary>
		/// <param name="request">The request to be sent. The request must be a JSON body.</param>
		/// <returns>An object T (subclass of JObject) on success, or null if there is no return type.</returns>
		public async Task<T> SendRequestAsync<T>(JObject request, CancellationToken? token = default(CancellationToken?)) where T : JObject
		{
			FieldObject fo = new FieldObject();
			fo.LoadFields(request);

			// Can be null when the service answers with a status other than 200 or 201.
			string response = await SendRequestAsync(fo, token).ConfigureAwait(continueOnCapturedContext: false);

			string body = StringExtensions.TrimSerializedJObject(response);

			JObject responseObj = new JObject();
			// An empty body leaves responseObj as an empty JObject, so the result is then an empty
			// T rather than null.
			if (!string.IsNullOrEmpty(body))
			{
				 responseObj = JObject.Parse(body);
			}

			// The parsed body is merged into a new instance of T, so any JObject subclass can be
			// returned.
			T result = Activator.CreateInstance<T>();
			// Activator.CreateInstance<T> needs a public parameterless constructor; the where
			// clause does not enforce one, so a T without it throws at run time.
			result.Merge(responseObj);
			return result;
		}

		public async Task<bool> HasPrivilegesAsync(List<Guid> privileges)
		{
			Guid entityId = Id;
			List<Guid> grantedPrivileges = null;

			// Looks up this entity's granted privileges; a cache miss or a null cache leaves
			// grantedPrivileges null and falls through to the service request.
			SecurityCache?.TryGet(entityId, out grantedPrivileges);
			if (grantedPrivileges != null)
			{
				// Every requested Guid must be in the granted list, so an empty request list gives
				// true.
				bool hasPrivileges = privileges.TrueForAll((Guid item) => grantedPrivileges.Contains(item));
				if (TransactionContext == null)
				{
					return hasPrivileges;
				}
				// Within a transaction the cached answer is queued as an operation whose callback
				// yields it, and the method itself returns false at once.
				TransactionContext.AddTransactionOperation(null, null, null, (IRestResponse response) => Task.FromResult(hasPrivileges));
				return false;
			}
			return await ExecuteRequestTransactionAsync("entityPrivileges", "GET", null, async delegate (IRestResponse response)
			{
				if (response.StatusCode == HttpStatusCode.OK)
				{
					// A 200 response is parsed and stored in the cache under this entity's Id, so
					// later checks for the same entity can skip the request.
					grantedPrivileges = response.Get<List<Guid>>();
					SecurityCache?.Insert(entityId, grantedPrivileges);
					return await Task.FromResult(privileges.TrueForAll((Guid item) => grantedPrivileges.Contains(item)));
				}
				// Any non-OK status gives false instead of throwing, and nothing is cached.
				return await Task.FromResult(result: false);
			}).ConfigureAwait(continueOnCapturedContext: false);
		}

		#region Static Methods

		/// <summary>
		/// Throws RestResponseException carrying only the status code, without the original body,
		/// for any non-OK status; a 200 response is parsed into a list of Guids.
		/// </summary>
		internal static Task<List<Guid>> ParsePrivilegesResponse(IRestResponse response) => response.StatusCode != HttpStatusCode.OK ? throw new RestResponseException(new RestResponse(response.StatusCode), null) : Task.FromResult(response.Get<List<Guid>>());

		#endregion

		/// <summary>
		/// Describes one event a given entity type supports; unlike the other nested classes it
		/// does not override InitializeAllFields, and GetSupportedEventsAsync fills it through
		/// LoadFields.
		/// </summary>
		public class EventInfo : FieldObject
        {
            [Field("EventType")]
            public string EventType
            {
                get => GetField("EventType");
                set => SetField((JToken)value);
            }

            [Field("ResourceType")]
            public string ResourceType
            {
                get => GetField("ResourceType");
                set => SetField((JToken)value);
            }

            [Field("ResourceID")]
            public int ResourceID
            {
                get => GetField<int>("ResourceID");
                set => SetField((JToken)value);
            }

            [Field("Group")]
            public string Group
            {
                get => GetField("Group");
                set => SetField((JToken)value);
            }

            [Field("CustomEventId")]
            public int CustomEventId
            {
                get => GetField<int>("CustomEventId");
                set => SetField((JToken)value);
            }

            [Field("CustomEventName")]
            public string CustomEventName
            {
                get => GetField("CustomEventName");
                set => SetField((JToken)value);
            }
        }

        /// <summary>
        /// The key "Guid" is used by both accessors, by the attribute and by InitializeAllFields,
        /// so all four must change together if the key ever changes.
        /// </summary>
        public class CustomIcon : FieldObject, ICustomIcon
        {

            [Field("Guid")]
            public Guid GuidValue
            {
                // The getter and the setter use the key "Guid", as do the attribute and
                // InitializeAllFields, so a value loaded from the service under "Guid" is found.
                get => GetField<Guid>("Guid");
                set => SetField((JToken)value, "Guid");
            }

            [Field("DataSmall")]
            public string DataSmall
            {
                get => GetField("DataSmall");
                set => SetField((JToken)value);
            }

            [Field("DataLarge")]
            public string DataLarge
            {
                get => GetField("DataLarge");
                set => SetField((JToken)value);
            }

            public override void InitializeAllFields()
            {
                SetField("Guid", Guid.Empty);
                SetField("DataSmall", (JToken)"");
                SetField("DataLarge", (JToken)"");
            }
        }

        /// <summary>
        /// One custom field value of the entity, read through GetCustomFieldValuesAsync, where "Id"
        /// is its key field.
        /// </summary>
        public class CustomField : FieldObject, ICustomField
        {

            [Field("Id")]
            public Guid Id
            {
                get => GetField<Guid>("Id");
                set => SetField((JToken)value);
            }

            [Field("Name")]
            public string Name
            {
                get => GetField("Name");
                set => SetField((JToken)value);
            }

            [Field("Value")]
            public string Value
            {
                get => GetField("Value");
                set => SetField((JToken)value);
            }

            public override void InitializeAllFields()
            {
                // Defaults to Guid.Empty and empty strings so a new value carries all three keys.
                SetField("Id", Guid.Empty);
                SetField("Name", (JToken)"");
                SetField("Value", (JToken)"");
            }
        }
    }

    #endregion


}
