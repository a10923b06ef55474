/*
 * Describes an intrusion area as a REST entity. Each property is bound by its Field attribute to a
 * named server field, and most also carry a FieldValidFlags bit. The async methods send area
 * commands such as arm, disarm, postpone and the alarm actions, and return the raw IRestResponse.
 * Two getters fetch related entities as observable collections, filtered by an optional
 * IQueryFilter.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IIntrusionAreaEntity : IEntity
    {
        #region Properties 
        /// <summary>
        /// AlarmState and ArmingState share the flag 1 &lt;&lt; 10, the single bit 1024.
        /// </summary>
        [Field("AlarmState")]
        [FieldValidFlags(1 << 10)]
        string AlarmState { get; set; }

        [Field("AlarmTriggeringInput")]
        [FieldValidFlags(1 << 1)]
        System.Guid AlarmTriggeringInput { get; set; }

        [Field("AlarmTriggeringOutput")]
        [FieldValidFlags(1 << 1)]
        System.Guid AlarmTriggeringOutput { get; set; }

        [Field("ArmingState")]
        [FieldValidFlags(1 << 10)]
        string ArmingState { get; set; }

        /// <summary>
        /// Capabilities has only a getter, so it is read-only here, even though it shares the flag
        /// 1 &lt;&lt; 1 (the value 2) with settable fields such as PhysicalName.
        /// </summary>
        [Field("Capabilities")]
        [FieldValidFlags(1 << 1)]
        string Capabilities { get; }

        [Field("ExtensionStatus")]
        [FieldValidFlags(1 << 23)]
        string ExtensionStatus { get; set; }

        /// <summary>
        /// InputActive, InputTrouble, IsArmed and IsBypassed are read-only and carry no
        /// FieldValidFlags attribute.
        /// </summary>
        [Field("InputActive")]
        bool InputActive { get; }

        [Field("InputTrouble")]
        bool InputTrouble { get; }

        [Field("IntrusionUnit")]
        [FieldValidFlags(1 << 13)]
        System.Guid IntrusionUnit { get; set; }

        [Field("IsArmed")]
        bool IsArmed { get; }

        [Field("IsBypassed")]
        bool IsBypassed { get; }

        [Field("PhysicalName")]
        [FieldValidFlags(1 << 1)]
        string PhysicalName { get; set; }

        [Field("SynergisArea")]
        [FieldValidFlags(1 << 1)]
        System.Guid SynergisArea { get; set; }
        #endregion
        #region Methods 
        /// <summary>
        /// Each command method takes a nullable CancellationToken that defaults to null, so callers
        /// may leave it out; the result is the raw IRestResponse.
        /// </summary>
        Task<IRestResponse> AcknowledgeIntrusionAlarmAsync(CancellationToken? token = null);

        Task<IRestResponse> ArmZoneAsync(IArmData value, CancellationToken? token = null);

        Task<IRestResponse> CancelPostponeArmingAsync(CancellationToken? token = null);

        Task<IRestResponse> DisarmZoneAsync(CancellationToken? token = null);

        /// <summary>
        /// GetInputsAsync and GetMembersAsync carry different flags, 1 &lt;&lt; 1 and 1 &lt;&lt;
        /// 19, and both default their query to null.
        /// </summary>
        [FieldValidFlags(1 << 1)]
        Task<ObservableCollection<IEntity>> GetInputsAsync(IQueryFilter query = null);

        [FieldValidFlags(1 << 19)]
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);

        /// <summary>
        /// delay and armingDelay are plain long values, and the signature fixes no unit for them;
        /// masterArm is passed alongside as a bool.
        /// </summary>
        Task<IRestResponse> PostponeArmingAsync(long delay, bool masterArm, long armingDelay, CancellationToken? token = null);

        Task<IRestResponse> SilenceIntrusionAlarmAsync(CancellationToken? token = null);

        Task<IRestResponse> TriggerIntrusionAlarmAsync(CancellationToken? token = null);
        #endregion
    }
}
