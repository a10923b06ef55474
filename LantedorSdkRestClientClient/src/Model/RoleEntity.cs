/*
 * Represents a role as a REST-backed entity whose properties are read and written through the
 * field helpers of the base Entity, and whose methods issue requests against that role. Database
 * operations and diagnostics go through ExecuteRequestTransactionAsync with an action name, an
 * HTTP method and a JSON body. That body is either built on the spot as a FieldObject or JObject,
 * or taken from a field object the caller supplies. Agents, ownership entities, role servers,
 * database status and secure data are fetched through the base relation helpers. The nested
 * FieldObject types define the payload and result shapes those calls use.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Registers the "Roles" entity name for both the interface and this class; the parameterless
    /// constructor passes the same name to the base.
    /// </summary>
    [EntityType("Roles", typeof(IRoleEntity), typeof(RoleEntity))]
    public class RoleEntity : Entity, IRoleEntity
    {
        public RoleEntity() : base("Roles")
        {
        }

        public RoleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Typed as Guid, so the getter converts the stored value through GetField&lt;Guid&gt;,
        /// while SpecificXml below uses the untyped string overload.
        /// </summary>
        [Field("Server")]
        [FieldValidFlags(0x01000000)]
        public Guid Server { get => GetField<Guid>(); set => SetField(value); }
        [Field("SpecificXml")]
        [FieldValidFlags(0x00000002)]
        public string SpecificXml { get => GetField(); set => SetField(value); }
        /// <summary>
        /// A null query is passed unchanged to the base relation helper.
        /// </summary>
        virtual public Task<ObservableCollection<IEntity>> GetAgentsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Agents", "Id", true, query);
        }
        public Task<IRestResponse> CreateDatabaseAsync(IDatabaseCreateInfo value, CancellationToken? token = null)
        {
            // Pass-through continuation that hands the raw response back unchanged, so the caller
            // receives exactly what the transaction returned.
            Task<IRestResponse> action(IRestResponse response) { return Task.FromResult(response); }
            // value must be non-null and implement IFieldObject: the explicit cast throws
            // InvalidCastException otherwise, and a null value fails when ToJson is called on it.
            return ExecuteRequestTransactionAsync("CreateDatabase", "POST", ((IFieldObject)value).ToJson(), action, token);
        }
        public Task<IRestResponse> CreateDatabaseBackupAsync(String folder, bool? enableCompression, CancellationToken? token = null)
        {
            Task<IRestResponse> action(IRestResponse response) { return Task.FromResult(response); }

            // Folder is always sent, but EnableCompression is added only when the caller supplied
            // it, so null leaves the key out rather than sending false; for example folder
            // "backups" with null gives a body holding Folder alone.
            var param = new FieldObject();
            param.SetField("Folder", folder);
            if (enableCompression.HasValue)
            {
                param.SetField("EnableCompression", enableCompression);
            }

            return ExecuteRequestTransactionAsync("CreateDatabaseBackup", "POST", param.ToJson(), action, token);
        }
        public Task<IFieldObject> GetRoleDatabaseStatusAsync()
        {
            // Reads the DatabaseStatus relation into a generic FieldObject, since no dedicated
            // status type is defined here.
            return GetDataRelationAsync<FieldObject, IFieldObject>("DatabaseStatus");
        }
        public Task<IRestResponse> DeleteDatabaseAsync(CancellationToken? token = null)
        {
            Task<IRestResponse> action(IRestResponse response) { return Task.FromResult(response); }
            // No body is sent; null is passed as the payload.
            return ExecuteRequestTransactionAsync("DeleteDatabase", "POST", null, action, token);
        }
        public Task<ObservableCollection<IEntity>> GetOwnershipEntitiesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("OwnershipEntities", "Id", true, query);
        }
        public Task<IRestResponse> RestoreDatabaseBackupAsync(string file, CancellationToken? token = null)
        {
            Task<IRestResponse> action(IRestResponse response) { return Task.FromResult(response); }

            var param = new FieldObject();
            // file travels as the single File field of the request body.
            param.SetField("File", file);

            return ExecuteRequestTransactionAsync("RestoreDatabaseBackup", "POST", param.ToJson(), action, token);
        }
        [FieldValidFlags(0x00000080)]
        public Task<ObservableCollection<IRoleServer>> GetRoleServersAsync()
        {
            // Materializes each RoleServers item as the nested RoleServer type, keyed by its Id
            // field.
            return GetFieldObjectRelationAsync<RoleServer, IRoleServer>("RoleServers", "Id", false, true);
        }
        public async Task<IRestResponse> DeleteSecureDataAsync(string id)
        {
            // The typed result of the DELETE is discarded. Once the call completes without
            // throwing, a locally built OK response with a null body is returned instead of the
            // server's reply, so any call that does not throw reports OK.
            await UpdateDataRelation2Async<SecureData, ISecureData>($"SecureData/{id}", "DELETE");
            return new Connection.RestResponse(HttpStatusCode.OK, false, (string)null);
        }
        public Task<ISecureData> GetSecureDataAsync(string id)
        {
            // id is interpolated as is into the relation path, so id "x1" reads SecureData/x1; the
            // get, add and delete methods all use this path form.
            return GetDataRelationAsync<SecureData, ISecureData>($"SecureData/{id}");
        }
        public Task<ISecureData> AddSecureDataAsync(string id, ISecureData value)
        {
            // POSTs value to the same per-id path and returns the helper's result typed as
            // ISecureData.
            return UpdateDataRelation2Async<SecureData, ISecureData>($"SecureData/{id}", "POST", false, value);
        }
        public Task<IRestResponse> SetDatabaseAsync(IDatabaseInfo value, CancellationToken? token = null)
        {
            Task<IRestResponse> action(IRestResponse response) { return Task.FromResult(response); }
            // The same cast rule as CreateDatabaseAsync applies: value must be non-null and
            // implement IFieldObject.
            return ExecuteRequestTransactionAsync("SetDatabase", "POST", ((IFieldObject)value).ToJson(), action, token);
        }
        public Task<IRestResponse> UpgradeDatabaseAsync(CancellationToken? token = null)
        {
            Task<IRestResponse> action(IRestResponse response) { return Task.FromResult(response); }
            // No body is sent, only the action name.
            return ExecuteRequestTransactionAsync("UpgradeDatabase", "POST", null, action, token);
        }

        public Task<IRestResponse> SendDiagnosticAsync(string context, string message, string details, bool isWarning)
        {
            // Builds the body directly as a JObject with lowercase keys, unlike the FieldObject
            // bodies above. It then calls the overload that takes neither a continuation nor a
            // cancellation token.
            var payload = new JObject();
            payload.Add("warning", isWarning);
            payload.Add("context", context);
            payload.Add("message", message);
            payload.Add("details", details);
            return ExecuteRequestTransactionAsync("Diagnostics", "POST", payload);
        }

        /// <summary>
        /// Stored as an array field, so it uses GetFieldArray and SetFieldArray rather than the
        /// scalar helpers.
        /// </summary>
        [Field("ApiUrlPrefixes")]
        public IList<string> ApiUrlPrefixes { get => GetFieldArray<string>(); set => SetFieldArray(value); }
        [Field("AutomaticBackupFileCount")]
        public int AutomaticBackupFileCount { get => GetField<int>(); set => SetField(value); }
        [Field("AutomaticBackupFrequency")]
        public String AutomaticBackupFrequency { get => GetField(); set => SetField(value); }
        /// <summary>
        /// Converted through GetField&lt;TimeSpan&gt;, so the stored value must be readable as a
        /// TimeSpan.
        /// </summary>
        [Field("AutomaticBackupTime")]
        public TimeSpan AutomaticBackupTime { get => GetField<TimeSpan>(); set => SetField(value); }
        [Field("BackupFolder")]
        public String BackupFolder { get => GetField(); set => SetField(value); }
        [Field("DatabaseFolder")]
        public String DatabaseFolder { get => GetField(); set => SetField(value); }
        [Field("DatabaseInstance")]
        public String DatabaseInstance { get => GetField(); set => SetField(value); }
        [Field("DatabaseName")]
        public String DatabaseName { get => GetField(); set => SetField(value); }
        [Field("Disabled")]
        public bool Disabled { get => GetField<bool>(); set => SetField(value); }
        [Field("EnableAutomaticBackup")]
        public bool EnableAutomaticBackup { get => GetField<bool>(); set => SetField(value); }
        [Field("EnableBackupCompression")]
        public bool EnableBackupCompression { get => GetField<bool>(); set => SetField(value); }
        [Field("EncryptDatabaseConnection")]
        public bool EncryptDatabaseConnection { get => GetField<bool>(); set => SetField(value); }
        [Field("EnforceDatabaseServerCertificate")]
        public bool EnforceDatabaseServerCertificate { get => GetField<bool>(); set => SetField(value); }
        [Field("ForceExecutionByPriority")]
        public bool ForceExecutionByPriority { get => GetField<bool>(); set => SetField(value); }
        [Field("Group")]
        public String Group { get => GetField(); set => SetField(value); }
        [Field("NotificationsDatabaseUsage")]
        public bool NotificationsDatabaseUsage { get => GetField<bool>(); set => SetField(value); }
        [Field("NotificationsDatabaseUsageAsPercentage")]
        public int NotificationsDatabaseUsageAsPercentage { get => GetField<int>(); set => SetField(value); }
        [Field("NotificationsDiskSpace")]
        public bool NotificationsDiskSpace { get => GetField<bool>(); set => SetField(value); }
        [Field("NotificationsRemainingGb")]
        public int NotificationsRemainingGb { get => GetField<int>(); set => SetField(value); }
        [Field("NotifyOnlyWhenLimitIsReached")]
        public bool NotifyOnlyWhenLimitIsReached { get => GetField<bool>(); set => SetField(value); }
        [Field("RoleSubType")]
        public Guid RoleSubType { get => GetField<Guid>(); set => SetField(value); }
        [Field("RoleTypeId")]
        public Guid RoleTypeId { get => GetField<Guid>(); set => SetField(value); }

        /// <summary>
        /// Field set matching the IDatabaseInfo that SetDatabaseAsync serializes as its body.
        /// </summary>
        public class DatabaseInfo : FieldObject , IDatabaseInfo
        {
            [Field("Database")]
            public String Database { get => GetField(); set => SetField(value); }
            [Field("Server")]
            public String Server { get => GetField(); set => SetField(value); }
            [Field("Username")]
            public String Username { get => GetField(); set => SetField(value); }
            [Field("Password")]
            public String Password { get => GetField(); set => SetField(value); }

            /// <summary>
            /// Seeds all four fields with empty strings so none is left unset; unlike RoleServer
            /// and DatabaseCreateInfo, this override does not call the base implementation.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Database", "");
                SetField("Server", "");
                SetField("Username", "");
                SetField("Password", "");
            }
        }
        /// <summary>
        /// Id and Payload pair that is read, added and deleted through the SecureData/{id} relation
        /// paths.
        /// </summary>
        public class SecureData : FieldObject, ISecureData
        {
            [Field("Id")]
            public String Id { get => GetField(); set => SetField(value); }
            [Field("Payload")]
            public String Payload { get => GetField(); set => SetField(value); }

            public override void InitializeAllFields()
            {
                SetField("Id", "");
                SetField("Payload", "");
            }
        }

        /// <summary>
        /// One entry of the RoleServers relation, identified by its Id field.
        /// </summary>
        public class RoleServer : FieldObject, IRoleServer
        {
            [Field("Id")]
            public Guid Id { get => GetField<Guid>(); set => SetField(value); }
            [Field("RoleServerNetworkInterface")]
            public string RoleServerNetworkInterface { get => GetField(); set => SetField(value); }
            /// <summary>
            /// Nullable, yet InitializeAllFields seeds 0 rather than null, so a freshly initialized
            /// server reports an order of 0.
            /// </summary>
            [Field("RoleServerOrder")]
            public int? RoleServerOrder { get => GetField<int?>(); set => SetField(value); }

            public override void InitializeAllFields()
            {
                // Base fields are set up first; Id then gets Guid.Empty and the network interface
                // an empty string.
                base.InitializeAllFields();

                SetField("Id", Guid.Empty);
                SetField("RoleServerNetworkInterface", "");
                SetField("RoleServerOrder", 0);
            }
        }


        /// <summary>
        /// Body for CreateDatabaseAsync, carrying the target folders, the connection credentials
        /// and an Overwrite flag.
        /// </summary>
        public class DatabaseCreateInfo : FieldObject, IDatabaseCreateInfo
        {
            [Field("Overwrite")]
            public bool Overwrite { get => GetField<bool>(); set => SetField(value); }
            [Field("Folder")]
            public String Folder { get => GetField(); set => SetField(value); }
            [Field("LogFolder")]
            public String LogFolder { get => GetField(); set => SetField(value); }
            [Field("Database")]
            public String Database { get => GetField(); set => SetField(value); }
            [Field("Server")]
            public String Server { get => GetField(); set => SetField(value); }
            [Field("Username")]
            public String Username { get => GetField(); set => SetField(value); }
            [Field("Password")]
            public String Password { get => GetField(); set => SetField(value); }

            public override void InitializeAllFields()
            {
                // After the base defaults, Overwrite starts false and every string field starts
                // empty.
                base.InitializeAllFields();
                SetField("Overwrite", false);
                SetField("Folder", "");
                SetField("LogFolder", "");
                SetField("Database", "");
                SetField("Server", "");
                SetField("Username", "");
                SetField("Password", "");
            }
        }
    }
}
