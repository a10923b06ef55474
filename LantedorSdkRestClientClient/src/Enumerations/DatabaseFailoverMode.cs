using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Defines the database fail-over modes for the unit.
    /// </summary>
    public class DatabaseFailoverMode
    {
        /// <summary>
        /// The fail-over is off.
        /// </summary>
        public const string Off = "Off";
        /// <summary>
        /// The fail-over uses the backup and restore strategy.
        /// </summary>
        public const string BackupAndRestore = "BackupAndRestore";
        /// <summary>
        /// The fail-over uses the mirroring strategy.
        /// </summary>
        public const string Mirroring = "Mirroring";
        /// <summary>
        /// The fail-over uses the SQL Always On strategy.
        /// </summary>
        public const string SqlAlwaysOn = "SqlAlwaysOn";

        /// <summary>
        /// Lists the four fail-over modes, with Off first. Membership is tested with ordinary
        /// string equality, so "off" or "OFF" is not found in this list.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Off", "BackupAndRestore", "Mirroring", "SqlAlwaysOn" };
    }
}
