using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Defines the door template.
    /// </summary>
    [EntityType("DoorTemplates", typeof(IDoorTemplateEntity), typeof(DoorTemplateEntity))]
    public class DoorTemplateEntity: Entity, IDoorTemplateEntity

    {
        /// <summary>
        /// Defines the Door Forced behavior when the door is closed. Default is Report.
        /// </summary>
        [Field("DoorForcedBehavior")]
        public string DoorForcedBehavior
        {
            // The value is read untyped and cast, so a non-string stored value would throw an
            // InvalidCastException here.
            get { return (string) GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the door held behavior. Default is Report.
        /// </summary>
        [Field("DoorHeldBehavior")]
        public string DoorHeldBehavior
        {
            get { return (string) GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the length of time (in seconds) that the door must be held before the alert message is sent. Default is 0 (Immediately)
        /// </summary>
        [Field("DoorHeldOpenDelay")]
        public uint DoorHeldOpenDelay
        {
            // Seconds as uint, so negative delays cannot be expressed; 0 means the alert is sent
            // immediately.
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the length of time (in seconds) that the door must remain opened before it locks again. Default is 8.
        /// </summary>
        [Field("DoorRelockDelay")]
        public uint DoorRelockDelay
        {
            // Seconds the door stays open before relocking; the documented default is 8.
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines whether the door is locked after closing.
        /// </summary>
        [Field("DoorRelockOnClose")]
        public bool DoorRelockOnClose
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// If true visitor escort rules will be enforced on the alpha side (interface).
        /// </summary>
        [Field("EnforceVisitorEscortRulesAlphaSide")]
        public bool EnforceVisitorEscortRulesAlphaSide
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// If true, visitor escort rules will be enforced on the beta side (reader).
        /// </summary>
        [Field("EnforceVisitorEscortRulesBetaSide")]
        public bool EnforceVisitorEscortRulesBetaSide
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the length of time (in seconds) the door should remain unlocked when an “Access granted with Extended Time” action is triggered. Default is 20.
        /// </summary>
        [Field("ExtendedEntryTime")]
        public uint ExtendedEntryTime
        {
            // Entry time applies to the extended-time action itself; ExtendedGrantTime covers the
            // same action when an access request triggers it, default 20 against 23.
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the length of time (in seconds) the door should remain unlocked when a “Access granted with Extended Time” action is triggered by an access request. Default is 23.
        /// </summary>
        [Field("ExtendedGrantTime")]
        public uint ExtendedGrantTime
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines whether requests to exit (REX) should result in granting access.
        /// </summary>
        [Field("GrantOnRex")]
        public bool GrantOnRex
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the device ID of the interface module associated with the door.
        /// </summary>
        [Field("InterfaceModuleDeviceDefinition")]
        public Guid InterfaceModuleDeviceDefinition
        {
            // Guid of the interface module device definition; Guid.Empty is what an unset value
            // reads as.
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines if the access rules are enabled.
        /// </summary>
        [Field("IsAccessRulesEnabled")]
        public bool IsAccessRulesEnabled
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Whether or not this template is the default template.
        /// </summary>
        [Field("IsDefault")]
        public bool IsDefault
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Is the template is properties enabled.
        /// </summary>
        [Field("IsDoorPropertiesEnabled")]
        public bool IsDoorPropertiesEnabled
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Is the template hardware mapping enabled.
        /// </summary>
        [Field("IsHardwareMappingEnabled")]
        public bool IsHardwareMappingEnabled
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }
        /// <summary>
        /// Is the template is hardware settings enabled.
        /// </summary>
        [Field("IsHardwareSettingsEnabled")]
        public bool IsHardwareSettingsEnabled
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Whether or not access events should be masked when access is granted by an unlock schedule.
        /// </summary>
        [Field("MaskAccessWhenUnlockedBySchedule")]
        public bool MaskAccessWhenUnlockedBySchedule
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Whether or not the Door forced open too long event should be masked when the door is unlocked by an unlock schedule.
        /// </summary>
        [Field("MaskDoorOpenTooLongWhenUnlockedBySchedule")]
        public bool MaskDoorOpenTooLongWhenUnlockedBySchedule
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the maximum delay (in seconds) allowed between two swipes during extended and normal time.
        /// </summary>
        [Field("MaximumDelayBetweenSwipes")]
        public uint MaximumDelayBetweenSwipes
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the length of time (in seconds) the door should remain unlocked when an “Access granted with Normal Time” action is triggered. Default is 3.
        /// </summary>
        [Field("NormalEntryTime")]
        public uint NormalEntryTime
        {
            // Normal counterpart of ExtendedEntryTime: default 3 seconds here against 7 for
            // NormalGrantTime.
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the length of time (in seconds) the door should remain unlocked when an “Access granted with Normal Time” action is triggered by an access request. Default is 7.
        /// </summary>
        [Field("NormalGrantTime")]
        public uint NormalGrantTime
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the number of seconds to wait after a REX is closed before allowing another REX.
        /// </summary>
        [Field("RexHoldOffAfterClosedDelay")]
        public uint RexHoldOffAfterClosedDelay
        {
            // Two separate REX hold-offs exist: this one counts from closing,
            // RexHoldOffAfterGrantDelay counts from the trigger.
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines the number of seconds to wait after a REX is triggered before allowing another REX.
        /// </summary>
        [Field("RexHoldOffAfterGrantDelay")]
        public uint RexHoldOffAfterGrantDelay
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Defines if an additional REX is allowed while the door is opened.
        /// </summary>
        [Field("RexHoldoffWhileOpened")]
        public bool RexHoldoffWhileOpened
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoorTemplateEntity"/> class.
        /// </summary>
        public DoorTemplateEntity() : base("DoorTemplates")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoorTemplateEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public DoorTemplateEntity(IEntity source) : base(source)
        { }

        /// <summary>
        /// Reads the "AccessPoints" field as a list of access point objects keyed by "Id", so each
        /// element comes back as an AccessPointsInfo exposed through IAccessPointsInfo.
        /// </summary>
        public Task<ObservableCollection<IAccessPointsInfo>> GetAccessPointsAsync()
        {
            return GetFieldObjectRelationAsync<AccessPointsInfo,IAccessPointsInfo>("AccessPoints", "Id", false, false);
        }
        /// <summary>
        /// Access rules come back as AccessRulesConfig objects, each pairing one rule Guid with the
        /// door side it applies to.
        /// </summary>
        public Task<ObservableCollection<IAccessRulesConfig>> GetAccessRulesAsync()
        {
            return GetFieldObjectRelationAsync<AccessRulesConfig,IAccessRulesConfig>("AccessRules", "Id", false, false);
        }
        /// <summary>
        /// Applied doors are returned as Guid references resolved into entities, and the optional
        /// query filter narrows which related doors come back.
        /// </summary>
        public Task<ObservableCollection<IEntity>> GetAppliedDoorsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("AppliedDoors", "Id", true, query);
        }
        /// <summary>
        /// Applying a template needs all three Guids: the target door, its unit and its interface;
        /// they travel together as one POST body to the "Apply" action.
        /// </summary>
        public Task<IRestResponse> ApplyAsync(Guid doorGuid, Guid unitGuid, Guid interfaceGuid, CancellationToken? token = default)
        {
            // The body is built as a FieldObject so the same field-to-JSON conversion used by the
            // entities produces its JSON.
            var body = new FieldObject();
            body.SetField("DoorGuid", doorGuid);
            body.SetField("UnitGuid", unitGuid);
            body.SetField("InterfaceGuid", interfaceGuid);
            // The response is passed through unchanged by Task.FromResult, so callers receive the
            // raw IRestResponse and must inspect it themselves.
            return ExecuteRequestTransactionAsync<IRestResponse>("Apply",
                "POST",
                (JContainer)body.ToJson(false),
                response => Task.FromResult(response),
                token);
        }
        /// <summary>
        /// Card-and-PIN settings are read as CardAndPinSetting objects keyed by "Id", one per side
        /// and reader combination sent by the server.
        /// </summary>
        public Task<ObservableCollection<ICardAndPinSetting>> GetCardAndPinSettingsAsync()
        {
            return GetFieldObjectRelationAsync<CardAndPinSetting,ICardAndPinSetting>("CardAndPinSettings", "Id", false, false);
        }
        
        /// <summary>
        /// One card-and-PIN entry of a door template: coverage Guid, timeout, side and reader mode.
        /// </summary>
        public class CardAndPinSetting: FieldObject, ICardAndPinSetting
        {
            [Field("CardAndPinCoverage")]
            public Guid CardAndPinCoverage
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }
            [Field("CardAndPinTimeout")]
            public Int32 CardAndPinTimeout
            {
                get { return GetField<Int32>(); }
                set { SetField(value); }
            }
            [Field("Side")]
            public string Side
            {
                get { return (string)GetField(); }
                set { SetField(value); }
            }
            [Field("ReaderMode")]
            public string ReaderMode
            {
                get { return (string)GetField(); }
                set { SetField(value); }
            }
            /// <summary>
            /// Gives every field a defined starting value, so a new setting serializes with all
            /// four keys present, not missing ones.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("CardAndPinCoverage", Guid.Empty);
                // The timeout is stored as an int here, while the template's own timing fields are
                // uint.
                SetField("CardAndPinTimeout", 0);
                SetField("Side", string.Empty);
                SetField("ReaderMode", string.Empty);
            }
        }
        
        /// <summary>
        /// Links one access rule to one side of the door.
        /// </summary>
        public class AccessRulesConfig: FieldObject, IAccessRulesConfig
        {
            [Field("AccessRule")]
            public Guid AccessRule
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }
            [Field("Side")]
            public string Side
            {
                get { return (string)GetField(); }
                set { SetField(value); }
            }
            /// <summary>
            /// Starts with an empty rule Guid and an empty side until the caller assigns real
            /// values.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("AccessRule", Guid.Empty);
                SetField("Side", string.Empty);
            }
        }
        
        /// <summary>
        /// Describes one access point of the door by device id, side and type, all kept as strings.
        /// </summary>
        public class AccessPointsInfo: FieldObject, IAccessPointsInfo
        {
            [Field("DeviceId")]
            public string DeviceId
            {
                get { return (string)GetField(); }
                set { SetField(value); }
            }
            [Field("Side")]
            public string Side
            {
                get { return (string)GetField(); }
                set { SetField(value); }
            }
            [Field("Type")]
            public string Type
            {
                get { return (string)GetField(); }
                set { SetField(value); }
            }
            /// <summary>
            /// All three fields start as empty strings so serialization never meets an unset field.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("DeviceId", string.Empty);
                SetField("Side", string.Empty);
                SetField("Type", string.Empty);
            }
        }
    }
}
