using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration used to specify the behavior of a door in forced state.
    /// </summary>
    public class DoorForcedBehavior
    {
        /// <summary>
        /// Uses default settings.
        /// </summary>
        public const string Default = "Default";
        /// <summary>
        /// Send related events.
        /// </summary>
        public const string SendEvents = "SendEvents";
        /// <summary>
        /// Suppress the reader buzzer.
        /// </summary>
        public const string SuppressReaderBuzzer = "SuppressReaderBuzzer";
        /// <summary>
        /// Suppress the reader buzzer when access is granted.
        /// </summary>
        public const string SuppressReaderBuzzerOnAccessGranted = "SuppressReaderBuzzerOnAccessGranted";
        /// <summary>
        /// Suppress the reader buzzer when the door closes.
        /// </summary>
        public const string SuppressReaderBuzzerWhenDoorCloses = "SuppressReaderBuzzerWhenDoorCloses";
        /// <summary>
        /// Undefined.
        /// </summary>
        public const string Undefined = "Undefined";

        /// <summary>
        /// Lists the six forced-door behaviors. It contains SuppressReaderBuzzerOnAccessGranted,
        /// which DoorHeldBehavior.Values does not, so the two lists are not interchangeable. The
        /// list is shared and mutable.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Default", "SendEvents", "SuppressReaderBuzzer", "SuppressReaderBuzzerOnAccessGranted", "SuppressReaderBuzzerWhenDoorCloses", "Undefined" };
    }
}
