/*
 * Exposes a door record as typed properties and async calls. Each property reads or writes a named
 * field through the inherited GetField and SetField helpers. The attributes tag each member with
 * its field name and a category such as Configuration, Runtime, RelationShips or MonitoringEvents.
 * Related records are fetched by relation name through GetGuidRelationAsync. The nested
 * AutoUnlockOverride is read through GetDataRelationAsync and added, replaced or removed through
 * UpdateDataRelation2Async with POST, PUT or DELETE on the same "AutoUnlockOverride" relation.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The "Doors" name here is the same one the parameterless constructor passes to the base
    /// class, so both must change together.
    /// </summary>
    [EntityType("Doors", typeof(IDoorEntity), typeof(DoorEntity))]
    public class DoorEntity : Entity, IDoorEntity
    {
        [Field("DoorForcedBehavior")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public string DoorForcedBehavior
        {
            // String fields use the non-generic GetField; every other property uses GetField<T>
            // with its own declared type.
            get => GetField();

            set => SetField(value);
        }

        [Field("DoorHeldBehavior")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public string DoorHeldBehavior
        {
            get => GetField();

            set => SetField(value);
        }

        /// <summary>
        /// Relationship and runtime fields such as this one have no setter, so through this class
        /// they can only be read from loaded data, never assigned.
        /// </summary>
        [Field("DoorLock")]
        [FieldValidFlags(FieldValidFlags.RelationShips)]
        public Guid DoorLock
        {
            get => GetField<Guid>();
        }

        [Field("DoorOpened")]
        [FieldValidFlags(FieldValidFlags.Runtime)]
        public bool DoorOpened
        {
            get => GetField<bool>();
        }

        /// <summary>
        /// Time and delay values are declared uint, so negative values cannot be assigned to them.
        /// </summary>
        [Field("DoorRelockDelay")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint DoorRelockDelay
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("DoorRelockOnClose")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public bool DoorRelockOnClose
        {
            get => GetField<bool>();

            set => SetField(value);
        }

        [Field("DoorSensor")]
        [FieldValidFlags(FieldValidFlags.RelationShips)]
        public Guid DoorSensor
        {
            get => GetField<Guid>();
        }

        [Field("EntrySensorExtendedGrantTime")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint EntrySensorExtendedGrantTime
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("EntrySensorStandardGrantTime")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint EntrySensorStandardGrantTime
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("ExtendedGrantTime")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint ExtendedGrantTime
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("InterfaceModule")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public Guid InterfaceModule
        {
            get => GetField<Guid>();

            set => SetField(value);
        }

        [Field("IsLocked")]
        [FieldValidFlags(FieldValidFlags.Runtime)]
        public bool IsLocked
        {
            get => GetField<bool>();
        }

        [Field("IsLockSensorUnsecured")]
        [FieldValidFlags(FieldValidFlags.Runtime)]
        public bool IsLockSensorUnsecured
        {
            get => GetField<bool>();
        }

        /// <summary>
        /// Unlike the Runtime flags, this MonitoringEvents field has a setter, as does UnlockOnRex,
        /// so both can be written as well as read.
        /// </summary>
        [Field("MaintenanceModeActive")]
        [FieldValidFlags(FieldValidFlags.MonitoringEvents)]
        public bool MaintenanceModeActive
        {
            get => GetField<bool>();

            set => SetField(value);
        }

        [Field("MainUnit")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public Guid MainUnit
        {
            get => GetField<Guid>();

            set => SetField(value);

        }
        [Field("ManualStationPulled")]
        [FieldValidFlags(FieldValidFlags.Runtime)]
        public bool ManualStationPulled
        {
            get => GetField<bool>();
        }

        [Field("MaskAccessWhenUnlockedBySchedule")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public bool MaskAccessWhenUnlockedBySchedule
        {
            get => GetField<bool>();

            set => SetField(value);

        }
        [Field("MaskDoorOpenTooLongWhenUnlockedBySchedule")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public bool MaskDoorOpenTooLongWhenUnlockedBySchedule
        {
            get => GetField<bool>();

            set => SetField(value);
        }

        [Field("MaximumDelayBetweenSwipes")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint MaximumDelayBetweenSwipes
        {
            get => GetField<uint>();

            set => SetField(value);

        }

        [Field("NormalGrantTime")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint NormalGrantTime
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("RexHoldOffAfterClosedDelay")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint RexHoldOffAfterClosedDelay
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("RexHoldOffAfterGrantDelay")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public uint RexHoldOffAfterGrantDelay
        {
            get => GetField<uint>();

            set => SetField(value);
        }

        [Field("RexHoldoffWhileOpened")]
        [FieldValidFlags(FieldValidFlags.Configuration)]
        public bool RexHoldoffWhileOpened
        {
            get => GetField<bool>();

            set => SetField(value);
        }

        [Field("UnlockOnRex")]
        [FieldValidFlags(FieldValidFlags.MonitoringEvents)]
        public bool UnlockOnRex
        {
            get => GetField<bool>();

            set => SetField(value);

        }

        /// <summary>
        /// Starts an empty door entity under the "Doors" type name.
        /// </summary>
        public DoorEntity() : base("Doors") { }
    
        /// <summary>
        /// Builds a door entity from an existing entity, which is handed unchanged to the base
        /// constructor.
        /// </summary>
        public DoorEntity(IEntity source) : base(source) {}

        [FieldValidFlags(FieldValidFlags.RelationShips)]
            public Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null)
            {
                // Looks up related access points by the "Id" key; DoorSides and Members pass the
                // same "Id" and true arguments and differ only in the relation name.
                return GetGuidRelationAsync("AccessPoints", "Id", true, query);
            }

            public  async Task<IRestResponse> DeleteAutoUnlockOverrideAsync()
            {
                // Sends DELETE on the override relation with no value; any exception from this
                // awaited call propagates to the caller.
                await UpdateDataRelation2Async<AutoUnlockOverride, IAutoUnlockOverride>("AutoUnlockOverride", "DELETE", true,null);
                // The returned response is built locally with status OK and a null string, rather
                // than taken from the server reply.
                return new RestResponse(HttpStatusCode.OK, false, (string)null);
            }

            [FieldValidFlags(FieldValidFlags.MonitoringEvents)]
            public  Task<IAutoUnlockOverride> GetAutoUnlockOverrideAsync()
            {
                // Reads the override relation into an AutoUnlockOverride and returns it through
                // its interface.
                return GetDataRelationAsync<AutoUnlockOverride, IAutoUnlockOverride>("AutoUnlockOverride", true);
            }

            public  Task<IAutoUnlockOverride> AddAutoUnlockOverrideAsync(IAutoUnlockOverride value)
            {
               // POST creates a new override from the given value, while
               // SetAutoUnlockOverrideAsync uses PUT on the same relation to replace it.
               return UpdateDataRelation2Async<AutoUnlockOverride,IAutoUnlockOverride>("AutoUnlockOverride", "POST", true, value);
            }

            [FieldValidFlags(FieldValidFlags.RelationShips)]
            public  Task<ObservableCollection<IEntity>> GetDoorSidesAsync(IQueryFilter query = null)
            {
              return GetGuidRelationAsync("DoorSides", "Id", true, query);
            }

            [FieldValidFlags(FieldValidFlags.Access)]
            public  Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query=null)
            {
                return GetGuidRelationAsync("Members", "Id", true, query);
            }

            public  Task<IRestResponse> UnlockAsync( System.Threading.CancellationToken? token=default)
            {
                // Posts the Unlock command with no body; the callback wraps the response
                // unchanged, so the caller receives exactly what the transaction returns. Omitting
                // the token passes null.
                return ExecuteRequestTransactionAsync("Unlock", "POST", null,response =>  Task.FromResult(response), token);

            }

            public  Task<IAutoUnlockOverride> SetAutoUnlockOverrideAsync(IAutoUnlockOverride value)

            {
              return UpdateDataRelation2Async<AutoUnlockOverride,IAutoUnlockOverride>("AutoUnlockOverride", "PUT", true, value);
            }

            #region Types and Constants
            /// <summary>
            /// Holds the override's time window and unlocking flag as named fields of a
            /// FieldObject.
            /// </summary>
            public class AutoUnlockOverride : FieldObject, IAutoUnlockOverride
            {
            [Field("Start")]
            public DateTime Start
            {
                get => GetField<DateTime>();

                // The cast uses Newtonsoft's implicit DateTime-to-JToken conversion, so the value
                // is stored as a JSON token.
                set => SetField((JToken)value);
            }

            [Field("End")]
            public DateTime End
            {
                get => GetField<DateTime>();

                set => SetField((JToken)value);
            }

            [Field("IsUnlocking")]
            public bool IsUnlocking
            {
                get => GetField<bool>();

                set => SetField((JToken)value);
            }

            /// <summary>
            /// Gives every field a value so a fresh override has Start and End at DateTime.MinValue
            /// and IsUnlocking false, with none of the three missing.
            /// </summary>
            public override void InitializeAllFields()
            {
              SetField("Start", new JValue(DateTime.MinValue));
              SetField("End",new JValue(DateTime.MinValue));
              SetField("IsUnlocking",new JValue(false));
            }}


            #endregion
            }
}
