/*
 * Presents a door. Callers can set the forced and held behaviors and the relock, grant time,
 * maintenance, masking and Rex settings. The lock id and the opened and locked states are
 * read-only. Asynchronous calls load access points and members, unlock the door, and read, add,
 * set or delete its auto unlock override.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The DoorEntity entity as its callers see it.</summary>
    public interface IDoorEntity : IEntity
    {
        string DoorForcedBehavior { get; set; }
        string DoorHeldBehavior { get; set; }
        Guid DoorLock { get; }
        bool DoorOpened { get; }
        /// <summary>
        /// The delays and grant times here are unsigned, so none of them can be negative.
        /// </summary>
        uint DoorRelockDelay { get; set; }
        bool DoorRelockOnClose { get; set; }
        uint ExtendedGrantTime { get; set; }
        bool IsLocked { get; }
        bool MaintenanceModeActive { get; set; }
        bool MaskAccessWhenUnlockedBySchedule { get; set; }
        bool MaskDoorOpenTooLongWhenUnlockedBySchedule { get; set; }
        uint MaximumDelayBetweenSwipes { get; set; }
        uint NormalGrantTime { get; set; }
        uint RexHoldOffAfterClosedDelay { get; set; }
        uint RexHoldOffAfterGrantDelay { get; set; }
        bool RexHoldoffWhileOpened { get; set; }
        Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null);
        Task<IRestResponse> DeleteAutoUnlockOverrideAsync();
        Task<IAutoUnlockOverride> GetAutoUnlockOverrideAsync();
        Task<IAutoUnlockOverride> AddAutoUnlockOverrideAsync(IAutoUnlockOverride value);
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query=null);
        Task<IRestResponse> UnlockAsync( System.Threading.CancellationToken? token=default);
        Task<IAutoUnlockOverride> SetAutoUnlockOverrideAsync(IAutoUnlockOverride value);
    }
}
