using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The "IntrusionAreas" name must match the string given to the parameterless constructor
    /// below.
    /// </summary>
    [EntityType("IntrusionAreas", typeof(IIntrusionAreaEntity), typeof(IntrusionAreaEntity))]
    public class IntrusionAreaEntity : Entity, IIntrusionAreaEntity
    {
        #region Properties
        /// <summary>
        /// Gets or sets the state of the alarm.
        /// </summary>
        [Field("AlarmState")]
        [FieldValidFlags((uint) Flags.ShortCutInfo)]
        public string AlarmState
        {
            // The alarm state is kept as the server's string, not as an enum, so any new server
            // value passes through without change.
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the alarm triggering input.
        /// </summary>
        /// <example>{00000000-0000-0000-0000-000000000000}</example>
        [Field("AlarmTriggeringInput")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public Guid AlarmTriggeringInput
        {
            // Read as a Guid; an unset link comes back as Guid.Empty, as the example shows.
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the alarm triggering output.
        /// </summary>
        /// <example>{00000000-0000-0000-0000-000000000000}</example>
        [Field("AlarmTriggeringOutput")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public Guid AlarmTriggeringOutput
        {
            // An unset output reads as Guid.Empty, the same way as the triggering input.
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the arming state.
        /// </summary>
        [Field("ArmingState")]
        [FieldValidFlags((uint) Flags.ShortCutInfo)]
        public string ArmingState
        {
            // The arming state is kept as a raw string too; compare it against the server's exact
            // text.
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Gets the capabilities.
        /// </summary>
        [Field("Capabilities")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public string Capabilities => GetField();

        /// <summary>
        /// Gets or sets the extension status.
        /// </summary>
        [Field("ExtensionStatus")]
        [FieldValidFlags((uint) Flags.Deactivated)]
        public string ExtensionStatus
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Indicates whether at least one alarm is active.
        /// </summary>
        [Field("InputActive")]
        public bool InputActive => GetField<bool>();

        /// <summary>
        /// Indicates whether at least one alarm has a trouble.
        /// </summary>
        [Field("InputTrouble")]
        public bool InputTrouble => GetField<bool>();

        /// <summary>
        /// Gets or sets the intrusion unit.
        /// </summary>
        /// <example>{00000000-0000-0000-0000-000000000000}</example>
        [Field("IntrusionUnit")]
        [FieldValidFlags((uint) Flags.Icon)]
        public Guid IntrusionUnit
        {
            // Guid of the intrusion unit that owns this area; Guid.Empty when none is set.
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is armed.
        /// </summary>
        [Field("IsArmed")]
        public bool IsArmed => GetField<bool>();

        /// <summary>
        /// Gets a value indicating whether this instance is bypassed.
        /// </summary>
        [Field("IsBypassed")]
        public bool IsBypassed => GetField<bool>();

        /// <summary>
        /// Gets or sets the physical name.
        /// </summary>
        [Field("PhysicalName")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public string PhysicalName
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Gets or sets the synergis area.
        /// </summary>
        /// <example>{00000000-0000-0000-0000-000000000000}</example>
        [Field("SynergisArea")]
        [FieldValidFlags((uint) Flags.CardholderProperty)]
        public Guid SynergisArea
        {
            // A Guid link to another area; Guid.Empty when none is set.
            get => GetField<Guid>();
            set => SetField(value);
        }
        #endregion
        #region Constructor & Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="IntrusionAreaEntity"/> class.
        /// </summary>
        public IntrusionAreaEntity() : base("IntrusionAreas")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntrusionAreaEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public IntrusionAreaEntity(IEntity source) : base(source)
        {
        }
        #endregion
        #region Public interface
        /// <summary>
        /// Acknowledges the intrusion alarm.
        /// </summary>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> AcknowledgeIntrusionAlarmAsync(CancellationToken? token = null)
        {
            // Identity step: the transaction callback returns the server response as is, so
            // callers see the raw HTTP result.
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }

            // No body is sent; the command name is the whole request, and the response is passed
            // back unchanged.
            return ExecuteRequestTransactionAsync("AcknowledgeIntrusionAlarm", "POST", null, TransactionAsync, token);
        }

        /// <summary>
        /// Arms the intrusion zone.
        /// </summary>
        /// <param name="value">The arm parameter.</param>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> ArmZoneAsync(IArmData value, CancellationToken? token = null)
        {
            // As with the other commands, the response goes back to the caller untouched.
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }

            // value is dereferenced without a check, so a null value throws before any request is
            // made; its fields are serialized as the POST body.
            return ExecuteRequestTransactionAsync("ArmZone", "POST", value.ToJson(), TransactionAsync, token);
        }

        /// <summary>
        /// Cancels the postpone arming.
        /// </summary>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> CancelPostponeArmingAsync(CancellationToken? token = null)
        {
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }

            // Sent with an empty body; the server decides whether a postponement is pending.
            return ExecuteRequestTransactionAsync("CancelPostponeArming", "POST", null, TransactionAsync, token);
        }

        /// <summary>
        /// Disarms the intrusion zone.
        /// </summary>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> DisarmZoneAsync(CancellationToken? token = null)
        {
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }

            // Disarm takes no parameters, unlike ArmZone which needs an IArmData body.
            return ExecuteRequestTransactionAsync("DisarmZone", "POST", null, TransactionAsync, token);
        }

        /// <summary>
        /// Realize a get asynchronous operation on 'Inputs' relation.
        /// </summary>
        /// <param name="query">Filter, sorting, paging, etc... to apply to the query.</param>
        /// <returns>An asynchronous operation, see System.Threading.Tasks.Task{T}.</returns>
        [FieldValidFlags((uint)Flags.CardholderProperty)]
        public Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetInputsAsync(IQueryFilter query = null)
        {
            // Related inputs are looked up by their Guid "Id" field; the query narrows or pages
            // the result and may be null.
            return GetGuidRelationAsync("Inputs", "Id", false, query);
        }

        /// <summary>
        /// Realize a get asynchronous operation on 'Members' relation.
        /// </summary>
        /// <param name="query">Filter, sorting, paging, etc... to apply to the query.</param>
        /// <returns>An asynchronous operation, see System.Threading.Tasks.Task{T}.</returns>
        [FieldValidFlags((uint)Flags.GeotaggingEnabled)]
        public Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            // Same lookup as GetInputsAsync but on the "Members" relation, with a different
            // valid-flags mask.
            return GetGuidRelationAsync("Members", "Id", false, query);
        }

        /// <summary>
        /// Postpones the arming.
        /// </summary>
        /// <param name="delay">The delay.</param>
        /// <param name="masterArm">if set to <c>true</c> [master arm].</param>
        /// <param name="armingDelay">The arming delay.</param>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> PostponeArmingAsync(long delay, bool masterArm, long armingDelay, CancellationToken? token = null)
        {
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }
            // The three parameters are sent as one JSON object, keyed by the names the server
            // expects: "Delay", "MasterArm" and "ArmingDelay".
            var parameters = new FieldObject();            
            parameters.SetField("Delay", delay);
            parameters.SetField("MasterArm", masterArm);
            parameters.SetField("ArmingDelay", armingDelay);
            // The body holds exactly the three fields set just above; renaming a key changes what
            // the server receives.
            return ExecuteRequestTransactionAsync("PostponeArming", "POST", parameters.ToJson(), TransactionAsync, token);
        }

        /// <summary>
        /// Silences the intrusion alarm.
        /// </summary>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> SilenceIntrusionAlarmAsync(CancellationToken? token = null)
        {
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }

            // No body; only the command name tells the server which action to run.
            return ExecuteRequestTransactionAsync("SilenceIntrusionAlarm", "POST", null, TransactionAsync, token);
        }

        /// <summary>
        /// Triggers the intrusion alarm.
        /// </summary>
        /// <param name="token">The cancellation token which can be used to cancel the entire operation.</param>
        /// <returns>An <see cref="IRestResponse"/> object containing an Http response from the server.</returns>
        public Task<IRestResponse> TriggerIntrusionAlarmAsync(CancellationToken? token = null)
        {
            async Task<IRestResponse> TransactionAsync(IRestResponse response)
            {
                return await Task.FromResult(response);
            }

            // Same shape as the other bodyless commands: POST, null body, response returned
            // unchanged.
            return ExecuteRequestTransactionAsync("TriggerIntrusionAlarm", "POST", null, TransactionAsync, token);
        }
        #endregion
        #region Specific classes
        /// <summary>
        /// This class represent the complex parameter ArmData.
        /// </summary>
        public class ArmData : FieldObject, IArmData
        {
            #region Properties
            [Field("Scope")]
            public string Scope
            {
                get => GetField(); 
                set => SetField(value);
            }

            [Field("Timing")]
            public string Timing
            {
                get => GetField(); 
                set => SetField(value);
            }

            [Field("Type")]
            public string Type
            {
                get => GetField(); 
                set => SetField(value);
            }

            [Field("CustomDelay")]
            public long CustomDelay
            {
                get => GetField<long>();
                set => SetField(value);
            }
            #endregion
            #region Overrides
            /// <summary>
            /// Gives every field a starting value so that serialization always includes all four
            /// keys; the strings start empty and CustomDelay starts as null rather than 0.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Scope", "");
                SetField("Timing", "");
                SetField("Type", "");
                // Null here means no custom delay was given; setting 0 would send an explicit zero
                // delay instead.
                SetField("CustomDelay", null);
            }
            #endregion
        }
        #endregion
    }
}
