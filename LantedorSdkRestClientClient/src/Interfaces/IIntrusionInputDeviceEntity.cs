/*
 * Extends the input device entity with intrusion-specific state. Alarm and bypassed states are
 * settable strings flagged 1 << 23, while capability and input type details are read-only. Methods
 * bypass or unbypass the input, or fetch its alarm sources and cameras.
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
    public interface IIntrusionInputDeviceEntity : IInputDeviceEntity
    {
        #region Properties 
        [Field("AlarmState")]
        [FieldValidFlags(1 << 23)]
        string AlarmState { get; set; }

        [Field("BypassedState")]
        [FieldValidFlags(1 << 23)]
        string BypassedState { get; set; }

        [Field("Capabilities")]
        [FieldValidFlags(1 << 1)]
        string Capabilities { get; }

        /// <summary>
        /// InputType, InputTypeCustomIcon, InputTypeId and InputTypeName are all read-only and
        /// flagged 1 &lt;&lt; 1, the value 2.
        /// </summary>
        [Field("InputType")]
        [FieldValidFlags(1 << 1)]
        string InputType { get; }

        [Field("InputTypeCustomIcon")]
        [FieldValidFlags(1 << 1)]
        System.Guid InputTypeCustomIcon { get; }

        [Field("InputTypeId")]
        [FieldValidFlags(1 << 1)]
        System.Guid InputTypeId { get; }

        [Field("InputTypeName")]
        [FieldValidFlags(1 << 1)]
        string InputTypeName { get; }
        #endregion
        #region Methods 
        /// <summary>
        /// GetAlarmSourcesAsync shares the bit 1 &lt;&lt; 23 (8388608) with AlarmState and
        /// BypassedState, while GetCamerasAsync uses 1 &lt;&lt; 1.
        /// </summary>
        [FieldValidFlags(1 << 23)]
        Task<ObservableCollection<IEntity>> GetAlarmSourcesAsync(IQueryFilter query = null);

        /// <summary>
        /// Bypass and unbypass return the raw IRestResponse and accept an optional nullable token.
        /// </summary>
        Task<IRestResponse> BypassInputAsync(CancellationToken? token = null);

        [FieldValidFlags(1 << 1)]
        Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null);

        Task<IRestResponse> UnbypassInputAsync(CancellationToken? token = null);
        #endregion
    }
}
