/*
 * Extends the unit entity with intrusion panel settings and status. AC, battery and tamper flags
 * fall under 1 << 10, and connection details such as the command port and serial port fall under 1
 * << 1. A further method looks up the unit's intrusion areas.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IIntrusionUnitEntity : IUnitEntity
    {
        #region Properties
        /// <summary>
        /// ACFailure, BatteryFailure and Tamper are settable bools that share 1 &lt;&lt; 10, which
        /// is 1024.
        /// </summary>
        [Field("ACFailure")]
        [FieldValidFlags(1 << 10)]
        bool ACFailure { get; set; }

        [Field("BatteryFailure")]
        [FieldValidFlags(1 << 10)]
        bool BatteryFailure { get; set; }

        [Field("Capabilities")]
        [FieldValidFlags(1 << 1)]
        string Capabilities { get; }

        [Field("ClearLogsAfterDownload")]
        [FieldValidFlags(1 << 1)]
        bool ClearLogsAfterDownload { get; set; }

        /// <summary>
        /// CommandPort is a plain int, and the interface sets no port range on it.
        /// </summary>
        [Field("CommandPort")]
        [FieldValidFlags(1 << 1)]
        int CommandPort { get; set; }

        [Field("IntrusionUnitId")]
        [FieldValidFlags(1 << 1)]
        string IntrusionUnitId { get; set; }

        [Field("IsActivated")]
        [FieldValidFlags(1 << 1)]
        bool IsActivated { get; set; }

        [Field("SerialPort")]
        [FieldValidFlags(1 << 1)]
        string SerialPort { get; set; }

        [Field("Tamper")]
        [FieldValidFlags(1 << 10)]
        bool Tamper { get; set; }
        #endregion
        #region Methods 
        /// <summary>
        /// GetIntrusionAreasAsync uses its own flag 1 &lt;&lt; 12 (4096) and returns the areas as
        /// generic IEntity items.
        /// </summary>
        [FieldValidFlags(1 << 12)]
        Task<ObservableCollection<IEntity>> GetIntrusionAreasAsync(IQueryFilter query = null);
        #endregion
    }
}
