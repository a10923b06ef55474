using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations

{
    /// <summary>
    /// Describes the type of credential (ex: Card, License Plate).
    /// </summary>
    public class CredentialType
    {
        /// <summary>
        /// No credential values.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// Undecoded Wiegand credential.
        /// </summary>
        public const string UndecodedWiegand = "UndecodedWiegand";
        /// <summary>
        /// Keypad credential.
        /// </summary>
        public const string Keypad = "Keypad";
        /// <summary>
        /// Card request credentials.
        /// </summary>
        public const string CardRequest = "CardRequest";
        /// <summary>
        /// License plate credential type.
        /// </summary>
        public const string LicensePlate = "LicensePlate";

        /// <summary>
        /// Lists every credential type constant above in declaration order. The list is shared and
        /// mutable, so callers that need a filtered or sorted copy should build a new list rather
        /// than change this one.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "UndecodedWiegand", "Keypad", "CardRequest", "LicensePlate" };
    }
}
