/*
 * Declares a role entity whose settings repeat IArchiverRoleEntity's with the same names and
 * types, such as BackupRetentionPeriod as int and both event recording times as uint, though it
 * does not derive from it. GetRecordingModesAsync answers IAuxRecordingMode items instead of
 * IRecordingMode, and only the camera lookup takes an optional query filter.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The AuxiliaryArchiverRoleEntity entity as its callers see it.</summary>
    public interface IAuxiliaryArchiverRoleEntity : IRoleEntity
    {
        int ArchiveBackupMaxBandwidth { get; set; }
        bool ArchiveFileSizeEnabled { get; set; }
        int BackupRetentionPeriod { get; set; }
        uint DefaultManualRecordingTime { get; set; }
        bool DeleteOldFilesOnDiskFull { get; set; }
        bool EnableAutomaticCleanup { get; set; }
        bool EnableThumbnailsRequests { get; set; }
        bool IsVideoWatermarking { get; set; }
        int MaximumVideoSize { get; set; }
        uint PostEventRecordingTime { get; set; }
        uint PreEventRecordingTime { get; set; }
        int ProtectedVideoThreshold { get; set; }
        Task<IFieldObject> GetArchiverStatsAsync();
        Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null);
        Task<ObservableCollection<IAuxRecordingMode>> GetRecordingModesAsync();
    }
}
