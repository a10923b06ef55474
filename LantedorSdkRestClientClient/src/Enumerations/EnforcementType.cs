using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Defines the scope for parking time-limit enforcement.
    /// </summary>
    public class EnforcementType
    {
        /// <summary>
        /// Cars will be be monitored for overtime only if they are parked in the same spot.
        /// </summary>
        public const string SamePosition = "SamePosition";
        /// <summary>
        /// Cars will be be monitored for overtime only if they parked on the same block face of the zone (which may contain multiple parking spots).
        /// </summary>
        public const string BlockFace = "BlockFace";
        /// <summary>
        /// Cars will be be monitored for overtime if they are parked anywhere in the same district (which may contain multiple block faces with multiple parking spots).
        /// </summary>
        public const string District = "District";

        /// <summary>
        /// Lists the three enforcement scopes, from the narrowest (SamePosition) to the widest
        /// (District), following the comments on the constants above. Lookups against this list are
        /// case-sensitive.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "SamePosition", "BlockFace", "District" };
    }
}
