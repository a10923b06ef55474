using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration of the various encryption types for streams.
    /// </summary>
    public class EncryptionType
    {
        /// <summary>
        /// No encryption.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// Encryption occurs while the stream is being transmitted over the network.
        /// </summary>
        public const string SRTP_InTransit = "SRTP_InTransit";
        /// <summary>
        /// Encryption occurs while the stream is being transmitted over the network or when the stream is archived.
        /// </summary>
        public const string SRTP_InTransit_AtRest = "SRTP_InTransit_AtRest";

        /// <summary>
        /// Lists the three encryption types, which must be spelled exactly as shown, including the
        /// underscores. The list is shared and mutable.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "SRTP_InTransit", "SRTP_InTransit_AtRest" };
    }
}
