/*
 * Models an intrusion input device registered under "Devices", layering alarm, bypass and
 * input-type fields over InputDeviceEntity. Fields and relation methods carry FieldValidFlags
 * values of 1 << 1 (2) or 1 << 23 (8388608), which differ from the 1 << 10 (1024) used on
 * InputState. BypassInputAsync and UnbypassInputAsync post a bodyless command through
 * ExecuteRequestTransactionAsync and hand back the response untouched.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Threading;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Devices", typeof(IIntrusionInputDeviceEntity), typeof(IntrusionInputDeviceEntity))]
    public class IntrusionInputDeviceEntity : InputDeviceEntity, IIntrusionInputDeviceEntity
    {
        [Field("AlarmState")]
        [FieldValidFlags(0x1 << 23)]
        public string AlarmState
        {
            get => GetField();
            set => SetField(value);
        }
        
        [Field("BypassedState")]
        [FieldValidFlags(0x1 << 23)]
        public string BypassedState
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("Capabilities")]
        [FieldValidFlags(0x1 << 1)]
        public string Capabilities => GetField();

        [Field("InputType")]
        [FieldValidFlags(0x1 << 1)]
        public string InputType => GetField();

        [Field("InputTypeCustomIcon")]
        [FieldValidFlags(0x1 << 1)]
        public Guid InputTypeCustomIcon => GetField<Guid>();

        [Field("InputTypeId")]
        [FieldValidFlags(0x1 << 1)]
        public Guid InputTypeId => GetField<Guid>();

        [Field("InputTypeName")]
        [FieldValidFlags(0x1 << 1)]
        public string InputTypeName => GetField();

        /// <summary>
        /// Chains through InputDeviceEntity() to DeviceEntity(), so a new instance starts with the
        /// "Devices" name.
        /// </summary>
        public IntrusionInputDeviceEntity()
        {
        }

        public IntrusionInputDeviceEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// The flag attribute sits on this method as well as on the fields. The relation is keyed
        /// on "Id", and the filter may be null.
        /// </summary>
        [FieldValidFlags(0x1 << 23)]
        public Task<ObservableCollection<IEntity>> GetAlarmSourcesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("AlarmSources", nameof(Id), false, query);
        }

        public Task<IRestResponse> BypassInputAsync(CancellationToken? token = null)
        {
            // Identity continuation: wraps the response in a completed task unchanged, so the
            // caller receives exactly what the transaction returns.
            Task<IRestResponse> ProcessResponse(IRestResponse response) => Task.FromResult(response);

            // The body is null, so the command name alone selects the action; the optional token
            // is passed through as given.
            return ExecuteRequestTransactionAsync<IRestResponse>("BypassInput", "POST", null, ProcessResponse, token);
        }

        [FieldValidFlags(0x1 << 1)]
        public Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Cameras", nameof(Id), false, query);
        }

        public Task<IRestResponse> UnbypassInputAsync(CancellationToken? token = null)
        {
            Task<IRestResponse> ProcessResponse(IRestResponse response) => Task.FromResult(response);

            return ExecuteRequestTransactionAsync<IRestResponse>("UnbypassInput", "POST", null, ProcessResponse, token);
        }
    }
}
