using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration used to specify the behavior of a door in held state.
    /// </summary>
    public class DoorHeldBehavior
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
        /// Suppress the reader buzzer when the door closes.
        /// </summary>
        public const string SuppressReaderBuzzerWhenDoorCloses = "SuppressReaderBuzzerWhenDoorCloses";
        /// <summary>
        /// Undefined.
        /// </summary>
        public const string Undefined = "Undefined";

        /// <summary>
        /// Lists the five held-door behaviors. Unlike DoorForcedBehavior.Values it has no
        /// SuppressReaderBuzzerOnAccessGranted entry, so validating a held behavior against the
        /// forced list would accept that one extra value.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Default", "SendEvents", "SuppressReaderBuzzer", "SuppressReaderBuzzerWhenDoorCloses", "Undefined" };
    }
}
