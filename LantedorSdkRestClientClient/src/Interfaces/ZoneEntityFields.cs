namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ZoneEntityFields
    /// </summary>
    public class ZoneEntityFields : EntityFields
    {
        /// <summary> The AccessControlUnitField </summary>
        public const string AccessControlUnitField = "AccessControlUnit";

        /// <summary> The ArmingDelayField </summary>
        public const string ArmingDelayField = "ArmingDelay";

        /// <summary> The ArmingDelayOnField </summary>
        public const string ArmingDelayOnField = "ArmingDelayOn";

        /// <summary> The ArmingStateField </summary>
        public const string ArmingStateField = "ArmingState";

        /// <summary> The ZoneStateField </summary>
        public const string ZoneStateField = "ZoneState";

        /// <summary> The ZoneTypeField </summary>
        public const string ZoneTypeField = "ZoneType";
        /// <summary>
        /// Constructor
        /// </summary>
        public ZoneEntityFields()
        { }

    }
}
