/*
 * Extends the role entity with recording, archiving, encryption and access settings and with
 * asynchronous getters of related collections. Each getter answers an ObservableCollection;
 * GetAgentsAsync and GetCamerasAsync take an optional IQueryFilter that defaults to null, and the
 * other three take no arguments.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The ArchiverRoleEntity entity as its callers see it.</summary>
    public interface IArchiverRoleEntity : IRoleEntity
    {
        int ArchiveBackupMaxBandwidth { get; set; }
        bool ArchiveFileSizeEnabled { get; set; }
        int ArchivingLoadThreshold { get; set; }
        bool AudioRecording { get; set; }
        Guid AutodiscoverArea { get; set; }
        int BackupRetentionPeriod { get; set; }
        /// <summary>
        /// The recording times here are uint and cannot be negative, while the counts and
        /// thresholds around them are int.
        /// </summary>
        uint DefaultManualRecordingTime { get; set; }
        bool DeleteOldFilesOnDiskFull { get; set; }
        bool EnableArchiveConsolidation { get; set; }
        bool EnableAutomaticCleanup { get; set; }
        bool EnableCloudArchives { get; set; }
        bool EnableEdgePlaybackRequests { get; set; }
        bool EnableThumbnailsRequests { get; set; }
        bool EncryptionEnabled { get; set; }
        string EncryptionType { get; set; }
        bool IsVideoWatermarking { get; set; }
        int MaximumSimultaneousDownload { get; set; }
        int MaximumVideoLenght { get; set; }
        int MaximumVideoSize { get; set; }
        bool MetadataRecording { get; set; }
        uint PostEventRecordingTime { get; set; }
        uint PreEventRecordingTime { get; set; }
        /// <summary>
        /// Read-only and a string, unlike the Guid-typed AutodiscoverArea.
        /// </summary>
        string PrimaryArchiverId { get; }
        int ProtectedVideoThreshold { get; set; }
        bool RedundantArchiving { get; set; }
        bool TelnetEnabled { get; set; }
        string TelnetPassword { get; set; }
        /// <summary>
        /// Only these two getters can be narrowed by a query filter.
        /// </summary>
        Task<ObservableCollection<IEntity>> GetAgentsAsync(IQueryFilter query = null);
        Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null);
        Task<ObservableCollection<IEncryptionCertificate>> GetEncryptionCertificatesAsync();
        Task<ObservableCollection<IExtension>> GetExtensionsAsync();
        Task<ObservableCollection<IRecordingMode>> GetRecordingModesAsync();
    }
}
