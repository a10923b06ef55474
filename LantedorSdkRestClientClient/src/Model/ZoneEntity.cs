using System;
using System.Threading;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents a zone entity.
    /// </summary>
    [EntityType("Zones", typeof(IZoneEntity), typeof (ZoneEntity))]
    public class ZoneEntity : Entity, IZoneEntity
    {
        #region Fields

        /// <summary>
        /// Key to the access control unit associated to the zone.
        /// </summary>
        [Field("AccessControlUnit")]
        [FieldValidFlags((uint)ChangeType.Information)]
        public Guid AccessControlUnit
        {
            get { return GetField<Guid>("AccessControlUnit"); }
            set { SetField(value, "AccessControlUnit"); }
        }
        /// <summary>
        /// Arming delay for the zone. If ArmingDelayOn is true, defines the time 
        /// the system must wait before changing zone state once armed.
        /// </summary>
        [Field("ArmingDelay")]
        [FieldValidFlags((uint)ChangeType.Information)]
        public TimeSpan ArmingDelay
        {
            get { return GetField<TimeSpan>("ArmingDelay"); }
            set { SetField(value, "ArmingDelay"); }
        }
        /// <summary>
        /// Defines if arming delay is on or off.
        /// </summary>
        [Field("ArmingDelayOn")]
        [FieldValidFlags((uint)ChangeType.Information)]
        public bool ArmingDelayOn
        {
            get { return GetField<bool>("ArmingDelayOn"); }
            set { SetField(value, "ArmingDelayOn"); }
        }
        /// <summary>
        /// State of the zone arming system.
        /// </summary>
        [Field("ArmingState")]
        [FieldValidFlags((uint)ChangeType.InformationConfigurationOnlyAccessControl)]
        public string ArmingState
        {
            // ArmingState has no setter, so the client can only read it; it changes through
            // ArmZoneAsync and DisarmZoneAsync.
            get { return GetField("ArmingState"); }
        }
        /// <summary>
        /// State of the zone.
        /// </summary>
        [Field("ZoneState")]
        [FieldValidFlags((uint)ChangeType.InformationConfigurationOnlyAccessControl)]
        public string ZoneState
        {
            // ZoneState is read-only here as well, and it uses the same valid-flags value as
            // ArmingState.
            get { return GetField("ZoneState"); }
        }

        /// <summary>
        /// Type of the zone.
        /// </summary>
        [Field("ZoneType")]
        [FieldValidFlags((uint)ChangeType.Creation)]
        public string ZoneType
        {
            // ZoneType is flagged with ChangeType.Creation, unlike the other fields, which use
            // ChangeType.Information.
            get { return GetField("ZoneType"); }
            set { SetField(value, "ZoneType"); }
        }
        #endregion
        #region Constructors

        /// <summary> 
        /// Initializes a new instance of the <see cref="ZoneEntity"/> class.
        /// </summary> 
        public ZoneEntity() : base("Zones")
        {
        } 

        /// <summary> 
        /// Initializes a new instance of the <see cref="ZoneEntity" /> class. 
        /// </summary> 
        /// <param name="source">The source entity.</param>
        public ZoneEntity(IEntity source) : base(source)
        {
        }
        #endregion

        #region Actions
        /// <summary>
        /// Arms the zone by posting the "ArmZone" transaction with no body. The callback returns
        /// the response unchanged, so the caller gets it as-is.
        /// </summary>
        public Task<IRestResponse> ArmZoneAsync(CancellationToken? token = null)
        {
            var callback = new Func<IRestResponse, Task<IRestResponse>>(
                response =>
            {
                return Task.FromResult(response);
            });

            
                // The task is returned without being awaited, so any fault from the request
                // surfaces when the caller awaits it.
                return ExecuteRequestTransactionAsync(
                "ArmZone",
                "POST",
                null,
                callback,
                token);
            
        }
        #endregion
        #region Relations
        #region Multi
        /// <summary> 
        /// Gets the list of devices associated to the zone.
        /// </summary> 
        /// <returns></returns> 
        [FieldValidFlags((uint)ChangeType.General)]
        public async Task<ObservableCollection<IEntity>> GetDevicesAsync(IQueryFilter query = null)
        {
            // Passes "Id" as the key and true for the multi flag, the same arguments as
            // GetMembersAsync except for the relation name. A null query is passed through as is.
            return await GetGuidRelationAsync("Devices", "Id", true, query).ConfigureAwait(false);
        }
        #endregion
        #endregion

        #region Actions
        /// <summary>
        /// This mirrors ArmZoneAsync but posts "DisarmZone" instead.
        /// </summary>
        public Task<IRestResponse> DisarmZoneAsync(CancellationToken? token = null)
        {
            var callback = new Func<IRestResponse, Task<IRestResponse>>(
                response =>
            {
                return Task.FromResult(response);
            });

            
                return ExecuteRequestTransactionAsync(
                "DisarmZone",
                "POST",
                null,
                callback,
                token);
            
        }
        #endregion

        #region Relations
        #region Multi
        /// <summary> 
        /// Gets the list of zones within the given zone.
        /// </summary> 
        /// <returns></returns> 
        [FieldValidFlags((uint)ChangeType.ContainmentMembers)]
        public async Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            // Uses ChangeType.ContainmentMembers rather than ChangeType.General, so member zones
            // are flagged separately from devices.
            return await GetGuidRelationAsync("Members", "Id", true, query).ConfigureAwait(false);
        }
        #endregion
        #endregion
    }
}
