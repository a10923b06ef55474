/*
 * Exposes an archiver agent's settings as typed properties over the base entity's named field
 * store, and wraps the agent's database and storage actions as REST requests. Each property reads
 * with GetField, using the generic form for non-string types, and writes with SetField under one
 * key string that is repeated in its Field attribute, getter and setter, so renaming one of the
 * three without the others splits them apart. Action methods build a JSON body where needed and
 * send it by action name and HTTP verb through ExecuteRequestTransactionAsync. All but the drive
 * group query return the response unchanged, and statistics come through GetDataRelationAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Every member relies on GetField, SetField, GetDataRelationAsync and
    /// ExecuteRequestTransactionAsync inherited from AgentEntity; this class adds only key names,
    /// types and request shapes.
    /// </summary>
    public class ArchiverAgentEntity : AgentEntity, IArchiverAgentEntity
    {
        [Field("ArchiveBackupPath")]
        public string ArchiveBackupPath
        {
            // String properties use the non-generic GetField, so the stored value comes back as a
            // string with no conversion step.
            get { return GetField("ArchiveBackupPath"); }
            set { SetField(value, "ArchiveBackupPath"); }
        }


        [Field("ArchivingPriority")]
        public int ArchivingPriority
        {
            // The generic overload converts the stored value to int; the other int, bool and
            // TimeSpan properties follow the same pattern with their own type argument.
            get { return GetField<int>("ArchivingPriority"); }
            set { SetField(value, "ArchivingPriority"); }
        }


        [Field("AutomaticBackupFileCount")]
        public int AutomaticBackupFileCount
        {
            get { return GetField<int>("AutomaticBackupFileCount"); }
            set { SetField(value, "AutomaticBackupFileCount"); }
        }


        [Field("AutomaticBackupFrequency")]
        public string AutomaticBackupFrequency
        {
            get { return GetField("AutomaticBackupFrequency"); }
            set { SetField(value, "AutomaticBackupFrequency"); }
        }


        [Field("AutomaticBackupTime")]
        public TimeSpan AutomaticBackupTime
        {
            // Read as a TimeSpan, not a DateTime, so only a time of day or duration is held here.
            get { return GetField<TimeSpan>("AutomaticBackupTime"); }
            set { SetField(value, "AutomaticBackupTime"); }
        }


        [Field("BackupFolder")]
        public string BackupFolder
        {
            get { return GetField("BackupFolder"); }
            set { SetField(value, "BackupFolder"); }
        }


        [Field("BackupRetentionPeriod")]
        public int BackupRetentionPeriod
        {
            get { return GetField<int>("BackupRetentionPeriod"); }
            set { SetField(value, "BackupRetentionPeriod"); }
        }


        [Field("DatabaseFolder")]
        public string DatabaseFolder
        {
            get { return GetField("DatabaseFolder"); }
            set { SetField(value, "DatabaseFolder"); }
        }


        [Field("DatabaseInstance")]
        public string DatabaseInstance
        {
            get { return GetField("DatabaseInstance"); }
            set { SetField(value, "DatabaseInstance"); }
        }


        [Field("DatabaseName")]
        public string DatabaseName
        {
            get { return GetField("DatabaseName"); }
            set { SetField(value, "DatabaseName"); }
        }


        [Field("DatabasePassword")]
        public string DatabasePassword
        {
            get { return GetField("DatabasePassword"); }
            set { SetField(value, "DatabasePassword"); }
        }


        [Field("DatabaseUser")]
        public string DatabaseUser
        {
            get { return GetField("DatabaseUser"); }
            set { SetField(value, "DatabaseUser"); }
        }


        [Field("DeleteOldBackupFilesOnDiskFull")]
        public bool DeleteOldBackupFilesOnDiskFull
        {
            get { return GetField<bool>("DeleteOldBackupFilesOnDiskFull"); }
            set { SetField(value, "DeleteOldBackupFilesOnDiskFull"); }
        }


        [Field("EnableAutomaticBackup")]
        public bool EnableAutomaticBackup
        {
            get { return GetField<bool>("EnableAutomaticBackup"); }
            set { SetField(value, "EnableAutomaticBackup"); }
        }


        [Field("EnableBackupCompression")]
        public bool EnableBackupCompression
        {
            get { return GetField<bool>("EnableBackupCompression"); }
            set { SetField(value, "EnableBackupCompression"); }
        }


        [Field("NotificationsDatabaseUsage")]
        public bool NotificationsDatabaseUsage
        {
            get { return GetField<bool>("NotificationsDatabaseUsage"); }
            set { SetField(value, "NotificationsDatabaseUsage"); }
        }


        [Field("NotificationsDatabaseUsageAsPercentage")]
        public int NotificationsDatabaseUsageAsPercentage
        {
            get { return GetField<int>("NotificationsDatabaseUsageAsPercentage"); }
            set { SetField(value, "NotificationsDatabaseUsageAsPercentage"); }
        }


        [Field("NotificationsDiskSpace")]
        public bool NotificationsDiskSpace
        {
            get { return GetField<bool>("NotificationsDiskSpace"); }
            set { SetField(value, "NotificationsDiskSpace"); }
        }


        [Field("NotificationsOnlyWhenLimitIsReached")]
        public bool NotificationsOnlyWhenLimitIsReached
        {
            get { return GetField<bool>("NotificationsOnlyWhenLimitIsReached"); }
            set { SetField(value, "NotificationsOnlyWhenLimitIsReached"); }
        }


        [Field("NotificationsRemainingGb")]
        public int NotificationsRemainingGb
        {
            get { return GetField<int>("NotificationsRemainingGb"); }
            set { SetField(value, "NotificationsRemainingGb"); }
        }


        [Field("RtspPort")]
        public int RtspPort
        {
            get { return GetField<int>("RtspPort"); }
            set { SetField(value, "RtspPort"); }
        }


        [Field("RtspPortUnitControl")]
        public int RtspPortUnitControl
        {
            get { return GetField<int>("RtspPortUnitControl"); }
            set { SetField(value, "RtspPortUnitControl"); }
        }


        [Field("TelnetPort")]
        public int TelnetPort
        {
            get { return GetField<int>("TelnetPort"); }
            set { SetField(value, "TelnetPort"); }
        }


        /// <summary>
        /// Starts an entity with no source, for values that are filled in through the property
        /// setters.
        /// </summary>
        public ArchiverAgentEntity()
        {
        }

        /// <summary>
        /// Builds the entity from an existing IEntity through the AgentEntity constructor; what is
        /// taken from source is decided there.
        /// </summary>
        public ArchiverAgentEntity(IEntity source) : base(source)
        {
        }
        public Task<IFieldObject> GetArchiverStatsAsync()
        {
            // Fetches the "ArchiverStats" relation, builds it as a concrete FieldObject and
            // returns it through its interface; unlike the action methods, it takes no
            // cancellation token.
            return GetDataRelationAsync<FieldObject, IFieldObject>("ArchiverStats");
        }


        public Task<IRestResponse> CreateDatabaseAsync(IDatabaseCreateInfo @value, CancellationToken? token = null)
        {
            // The callback returns the response as it arrives, so a failing status code does not
            // throw here; callers must check the returned IRestResponse themselves.
            return ExecuteRequestTransactionAsync("CreateDatabase", "POST", @value.ToJson(), response => Task.FromResult(response), token);
        }

        public Task<IRestResponse> CreateDatabaseBackupAsync(string @folder, bool? @enableCompression, CancellationToken? token = null)
        {
            // The body is a fresh FieldObject used only for its SetField and ToJson.
            var body = new FieldObject();
            // Folder is always written, even when null or empty.
            body.SetField("Folder", @folder);
            // A null enableCompression leaves the key out of the body entirely, so, for example,
            // folder "Backups" with null gives a body with only Folder, while true adds
            // EnableCompression as well.
            if (@enableCompression.HasValue)
                body.SetField("EnableCompression", @enableCompression);
            return ExecuteRequestTransactionAsync("CreateDatabaseBackup", "POST", body.ToJson(), response => Task.FromResult(response), token);
        }

        public Task<IRestResponse> DeleteDatabaseAsync(CancellationToken? token = null)
        {
            // Delete and upgrade send no body; the action name alone selects the operation.
            return ExecuteRequestTransactionAsync("DeleteDatabase", "POST", null, response => Task.FromResult(response), token);
        }

        public Task<List<IFieldObject>> GetDriveGroupsAsync()
        {
            // A GET with no cancellation token, so the caller cannot cancel this request.
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("DriveGroups", "GET", null, response =>
            {
                // Only 200 OK is treated as success and deserialized into a list of field objects;
                // any other status, including other 2xx codes, goes to the throw below.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                // The exception wraps a new RestResponse built from the status code alone, so the
                // body of the failed response is not passed on to the caller.
                throw new RestResponseException(new RestResponse( response.StatusCode));
            });
        }

        public Task<IRestResponse> RestoreDatabaseBackupAsync(string @file, CancellationToken? token = null)
        {
            var body = new FieldObject();
            // File is written even when null; no check is made that the name refers to an existing
            // backup.
            body.SetField("File", @file);
            return ExecuteRequestTransactionAsync("RestoreDatabaseBackup", "POST", body.ToJson(), response => Task.FromResult(response), token);
        }

        public Task<IRestResponse> SetDatabaseAsync(IDatabaseInfo @value, CancellationToken? token = null)
        {
            // Serializes the database info as the whole request body, in the same way as
            // CreateDatabaseAsync, with the response returned as is.
            return ExecuteRequestTransactionAsync("SetDatabase", "POST", @value.ToJson(), response => Task.FromResult(response), token);
        }

        public Task<IRestResponse> UpgradeDatabaseAsync(CancellationToken? token = null)
        {
            return ExecuteRequestTransactionAsync("UpgradeDatabase", "POST", null, response => Task.FromResult(response), token);
        }
    }
}
