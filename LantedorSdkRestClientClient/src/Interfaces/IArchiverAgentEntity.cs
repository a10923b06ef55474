/*
 * Extends the agent entity with settable archiving, backup, database, notification and port fields
 * and with asynchronous operations. The database operations each return an IRestResponse and take
 * an optional nullable CancellationToken that defaults to null, while GetArchiverStatsAsync takes
 * no token and answers a generic IFieldObject.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The ArchiverAgentEntity entity as its callers see it.</summary>
    public interface IArchiverAgentEntity : IAgentEntity
    {
        string ArchiveBackupPath { get; set; }
        int ArchivingPriority { get; set; }
        int AutomaticBackupFileCount { get; set; }
        string AutomaticBackupFrequency { get; set; }
        /// <summary>
        /// A TimeSpan, unlike AutomaticBackupFrequency, which is a string.
        /// </summary>
        TimeSpan AutomaticBackupTime { get; set; }
        string BackupFolder { get; set; }
        int BackupRetentionPeriod { get; set; }
        string DatabaseFolder { get; set; }
        string DatabaseInstance { get; set; }
        string DatabaseName { get; set; }
        string DatabasePassword { get; set; }
        string DatabaseUser { get; set; }
        bool DeleteOldBackupFilesOnDiskFull { get; set; }
        bool EnableAutomaticBackup { get; set; }
        bool EnableBackupCompression { get; set; }
        bool NotificationsDatabaseUsage { get; set; }
        int NotificationsDatabaseUsageAsPercentage { get; set; }
        bool NotificationsDiskSpace { get; set; }
        bool NotificationsOnlyWhenLimitIsReached { get; set; }
        int NotificationsRemainingGb { get; set; }
        int RtspPort { get; set; }
        int RtspPortUnitControl { get; set; }
        int TelnetPort { get; set; }
        Task<IFieldObject> GetArchiverStatsAsync();
        Task<IRestResponse> CreateDatabaseAsync(IDatabaseCreateInfo @value, CancellationToken? token = null);
        /// <summary>
        /// enableCompression is a nullable bool apart from EnableBackupCompression, so a call may
        /// pass null instead of a value.
        /// </summary>
        Task<IRestResponse> CreateDatabaseBackupAsync(string @folder, bool? @enableCompression, CancellationToken? token = null);
        Task<IRestResponse> DeleteDatabaseAsync(CancellationToken? token = null);
        /// <summary>
        /// The @ on these parameter names is only a verbatim identifier marker; callers still name
        /// the arguments file, folder and value.
        /// </summary>
        Task<IRestResponse> RestoreDatabaseBackupAsync(string @file, CancellationToken? token = null);
        Task<IRestResponse> SetDatabaseAsync(IDatabaseInfo @value, CancellationToken? token = null);
        Task<IRestResponse> UpgradeDatabaseAsync(CancellationToken? token = null);
    }
}
