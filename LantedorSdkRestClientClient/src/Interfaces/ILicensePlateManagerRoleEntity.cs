/*
 * Describes a license plate manager role entity. It holds an archiver Guid and a set of retention
 * periods, each an int count of days bound to its own server field. Two async lookups return
 * associated entities and module configurations.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface ILicensePlateManagerRoleEntity : IRoleEntity
    {
        #region Properties 
        [Field("ArchiverId")]
        System.Guid ArchiverId { get; set; }

        /// <summary>
        /// The retention fields are plain ints with no FieldValidFlags, and the interface puts no
        /// lower or upper bound on them.
        /// </summary>
        [Field("EventRetentionInDays")]
        int EventRetentionInDays { get; set; }

        [Field("HitImageRetentionInDays")]
        int HitImageRetentionInDays { get; set; }

        [Field("HitRetentionInDays")]
        int HitRetentionInDays { get; set; }

        [Field("OccupancyRetentionInDays")]
        int OccupancyRetentionInDays { get; set; }

        [Field("ParkingZoneDataRetentionInDays")]
        int ParkingZoneDataRetentionInDays { get; set; }

        [Field("PositionRetentionInDays")]
        int PositionRetentionInDays { get; set; }

        [Field("ReadImageRetentionInDays")]
        int ReadImageRetentionInDays { get; set; }

        [Field("ReadRetentionInDays")]
        int ReadRetentionInDays { get; set; }
        #endregion
        #region Methods
        Task<ObservableCollection<IEntity>> GetAssociationAsync(IQueryFilter query = null);

        /// <summary>
        /// Unlike GetAssociationAsync, GetModulesAsync takes no IQueryFilter and returns
        /// IModuleConfig items rather than entities.
        /// </summary>
        Task<ObservableCollection<IModuleConfig>> GetModulesAsync();
        #endregion
    }
}
