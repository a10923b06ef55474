using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration of available modes for the reader.
    /// </summary>
    public class DeviceReaderMode
    {
        /// <summary>
        /// None.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// User needs a card and keypad.
        /// </summary>
        public const string CardAndKeypad = "CardAndKeypad";
        /// <summary>
        /// User needs a card or keypad.
        /// </summary>
        public const string CardOrKeypad = "CardOrKeypad";

        /// <summary>
        /// Lists the three reader modes, with None first. The list is shared and mutable, and every
        /// lookup against it is case-sensitive.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "CardAndKeypad", "CardOrKeypad" };
    }
}
