/*
 * Holds door settings as a template: the forced, held, relock, grant time, masking and Rex
 * settings a door has, plus a flag that marks the default template. Unlike a door, it has no lock
 * or open state. Its access points come back as info objects rather than entities, and that call
 * takes no query filter.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The DoorTemplateEntity entity as its callers see it.</summary>
    public interface IDoorTemplateEntity : IEntity
    {
        string DoorForcedBehavior { get; set; }
        string DoorHeldBehavior { get; set; }
        uint DoorRelockDelay { get; set; }
        bool DoorRelockOnClose { get; set; }
        uint ExtendedGrantTime { get; set; }
        bool IsDefault { get; set; }
        bool MaskAccessWhenUnlockedBySchedule { get; set; }
        bool MaskDoorOpenTooLongWhenUnlockedBySchedule { get; set; }
        uint MaximumDelayBetweenSwipes { get; set; }
        uint NormalGrantTime { get; set; }
        uint RexHoldOffAfterClosedDelay { get; set; }
        uint RexHoldOffAfterGrantDelay { get; set; }
        bool RexHoldoffWhileOpened { get; set; }
        Task<ObservableCollection<IAccessPointsInfo>> GetAccessPointsAsync();
    }
}
