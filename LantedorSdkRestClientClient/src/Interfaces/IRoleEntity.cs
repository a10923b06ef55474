namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// The RoleEntity interface.
    /// </summary>
    public interface IRoleEntity : IEntity
    {
        /// <summary>
        /// Gets or sets the value of the Api url prefixes.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Api url prefixes.
        /// </remarks>
        [Field("ApiUrlPrefixes")]
        IList<string> ApiUrlPrefixes { get; set; }

        /// <summary>
        /// Gets or sets the value of the Automatic backup file count.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Automatic backup file count.
        /// </remarks>
        [Field("AutomaticBackupFileCount")]
        int AutomaticBackupFileCount { get; set; }

        /// <summary>
        /// Gets or sets the value of the Automatic backup frequency.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Automatic backup frequency.
        /// </remarks>
        [Field("AutomaticBackupFrequency")]
        string AutomaticBackupFrequency { get; set; }

        /// <summary>
        /// Gets or sets the value of the Automatic backup time.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Automatic backup time.
        /// </remarks>
        [Field("AutomaticBackupTime")]
        TimeSpan AutomaticBackupTime { get; set; }

        /// <summary>
        /// Gets or sets the value of the Backup folder.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Backup folder.
        /// </remarks>
        [Field("BackupFolder")]
        string BackupFolder { get; set; }

        /// <summary>
        /// Gets or sets the value of the Database folder.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Database folder.
        /// </remarks>
        [Field("DatabaseFolder")]
        string DatabaseFolder { get; set; }

        /// <summary>
        /// Gets or sets the value of the Database instance.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Database instance.
        /// </remarks>
        [Field("DatabaseInstance")]
        string DatabaseInstance { get; set; }

        /// <summary>
        /// Gets or sets the value of the Database name.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Database name.
        /// </remarks>
        [Field("DatabaseName")]
        string DatabaseName { get; set; }

        /// <summary>
        /// Gets or sets the value of the Disabled.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Disabled.
        /// </remarks>
        [Field("Disabled")]
        bool Disabled { get; set; }

        /// <summary>
        /// Gets or sets the value of the Enable automatic backup.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Enable automatic backup.
        /// </remarks>
        [Field("EnableAutomaticBackup")]
        bool EnableAutomaticBackup { get; set; }

        /// <summary>
        /// Gets or sets the value of the Enable backup compression.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// True to enable backup compression, false to disable it.
        /// </remarks>
        [Field("EnableBackupCompression")]
        bool EnableBackupCompression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether encrypt database connection.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Encrypt database connection.
        /// </remarks>
        [Field("EncryptDatabaseConnection")]
        bool EncryptDatabaseConnection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enforce database server certificate.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Enforce database server certificate.
        /// </remarks>
        [Field("EnforceDatabaseServerCertificate")]
        bool EnforceDatabaseServerCertificate { get; set; }

        /// <summary>
        /// Gets or sets the value of the Force execution by priority.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Force execution by priority.
        /// </remarks>
        [Field("ForceExecutionByPriority")]
        bool ForceExecutionByPriority { get; set; }

        /// <summary>
        /// Gets or sets the value of the Group.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Group.
        /// </remarks>
        [Field("Group")]
        string Group { get; set; }

        /// <summary>
        /// Gets or sets the value of the Notifications database usage.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Notifications database usage.
        /// </remarks>
        [Field("NotificationsDatabaseUsage")]
        bool NotificationsDatabaseUsage { get; set; }

        /// <summary>
        /// Gets or sets the value of the Notifications database usage as percentage.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Notifications database usage as percentage.
        /// </remarks>
        [Field("NotificationsDatabaseUsageAsPercentage")]
        int NotificationsDatabaseUsageAsPercentage { get; set; }

        /// <summary>
        /// Gets or sets the value of the Notifications disk space.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Notifications disk space.
        /// </remarks>
        [Field("NotificationsDiskSpace")]
        bool NotificationsDiskSpace { get; set; }

        /// <summary>
        /// Gets or sets the value of the Notifications remaining GB.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Notifications remaining GB.
        /// </remarks>
        [Field("NotificationsRemainingGb")]
        int NotificationsRemainingGb { get; set; }

        /// <summary>
        /// Gets or sets the value of the Notify only when limit is reached.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Notify only when limit is reached.
        /// </remarks>
        [Field("NotifyOnlyWhenLimitIsReached")]
        bool NotifyOnlyWhenLimitIsReached { get; set; }

        /// <summary>
        /// Gets or sets the value of the Role sub type.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Role sub type.
        /// </remarks>
        [Field("RoleSubType")]
        Guid RoleSubType { get; set; }

        /// <summary>
        /// Gets or sets the value of the Role type id.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Role type id.
        /// </remarks>
        [Field("RoleTypeId")]
        Guid RoleTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of the Server.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Server.
        /// </remarks>
        [Field("Server")]
        [FieldValidFlags(16777216)]
        Guid Server { get; set; }

        /// <summary>
        /// Gets or sets the value of the Specific xml configuration.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Specific XML configuration.
        /// </remarks>
        [Field("SpecificXml")]
        [FieldValidFlags(2)]
        string SpecificXml { get; set; }

        /// <summary>
        /// Method that returns a collection of Agents using GET method GetAgents.
        /// </summary>
        /// <param name="query">A pre defined query filter.</param>
        /// <returns>A task of Observable Collection of Agents.</returns>
        Task<ObservableCollection<IEntity>> GetAgentsAsync(IQueryFilter query = null);

        /// <summary>
        /// Create a new database using POST method.
        /// </summary>
        /// <param name="value">CreateDatabaseInfo object.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> CreateDatabaseAsync(IDatabaseCreateInfo value, CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Create a new database backup using POST method.
        /// </summary>
        /// <param name="folder">Backup folder if different from the one preset by the picked role.</param>
        /// <param name="enableCompression">Whether to use compression on the database backup (optional).</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> CreateDatabaseBackupAsync(string folder, bool? enableCompression, CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Method that returns Specific Role information using GET method GetRoleDatabaseStatus.
        /// </summary>
        /// <returns>A task of IFieldObject.</returns>
        Task<IFieldObject> GetRoleDatabaseStatusAsync();

        /// <summary>
        /// This action shuts down the SQL server instance and permanently deletes the database files, whatever their location.
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> DeleteDatabaseAsync(CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Method that returns a collection of Ownership Entities using GET method GetOwnershipEntities.
        /// </summary>
        /// <param name="query">A pre defined query filter.</param>
        /// <returns>A task of Observable Collection of Status.</returns>
        Task<ObservableCollection<IEntity>> GetOwnershipEntitiesAsync(IQueryFilter query = null);

        /// <summary>
        /// Restore a database backup using RestoreBackup. For now, the File is expected to be on the server hosting that role.
        /// </summary>
        /// <param name="file">Path of the backup file.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> RestoreDatabaseBackupAsync(string file, CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Method that returns role servers using GET method GetRoleServers.
        /// </summary>
        /// <returns>A task of ObservableCollection of RoleServer.</returns>
        [FieldValidFlags(128)]
        Task<ObservableCollection<IRoleServer>> GetRoleServersAsync();

        /// <summary>
        /// Delete a protected key from the (role server) keystore.
        /// </summary>
        ///  <param name="id">The ID of the key.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> DeleteSecureDataAsync(string id);

        /// <summary>
        /// Get a protected key from the (role server) keystore.
        /// </summary>
        /// <param name="id">The ID of the key.</param>
        /// <returns>A task of SecureData.</returns>
        Task<ISecureData> GetSecureDataAsync(string id);

        /// <summary>
        /// Nominal setter for the structure holding a protected key from the (role server) keystore.
        /// </summary>
        /// <param name="id">The id of the encrypted key.</param>
        /// <param name="value">The encrypted key value.</param>
        /// <returns>returns a task of SecureData.</returns>
        Task<ISecureData> AddSecureDataAsync(string id, ISecureData value);

        /// <summary>
        /// Sets the database connection information.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="token">Cancellation Token.</param>
        /// <returns>Task of IRestResponse.</returns>
        Task<IRestResponse> SetDatabaseAsync(IDatabaseInfo value, CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// This action triggers the upgrade and certification of the database, and, as part of it, the installation of
        /// any plugin certification package (SDF file) found in the ProgramData/model>Plugins folder.
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> UpgradeDatabaseAsync(CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Submits diagnostic information to the system log.
        /// </summary>
        /// <param name="context">Optional context string that can help identify where the diagnostic status was detected. May be empty.</param>
        /// <param name="message">Short diagnostic message describing what issue was detected.</param>
        /// <param name="details">Detailed diagnostic information that can be used to resolve the issue. May be empty if message alone is enough to report status.</param>
        /// <param name="isWarning">True to report a warning, False to report an error.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> SendDiagnosticAsync(string context, string message, string details, bool isWarning);
    }
}
