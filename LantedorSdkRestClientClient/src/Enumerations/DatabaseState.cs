using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Describes the state's values for the Directory database.
    /// </summary>
    public class DatabaseState
    {
        /// <summary>
        /// Represents the state of a database when it is not connected to the Directory.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// Represents the state of a database during Directory startup.
        /// </summary>
        public const string Startup = "Startup";
        /// <summary>
        /// Represents the state of a database after the Directory has been disconnected from it because of an error.
        /// </summary>
        public const string Disconnected = "Disconnected";
        /// <summary>
        /// Represents the state of a database when it is connected to the Directory.
        /// </summary>
        public const string Connected = "Connected";
        /// <summary>
        /// Represents the state of a database being backed up.
        /// </summary>
        public const string BackingUp = "BackingUp";
        /// <summary>
        /// Represents the state of a database waiting for the database upgrade. This happens during Maintenance tasks.
        /// </summary>
        public const string WaitingForUpgrade = "WaitingForUpgrade";
        /// <summary>
        /// Represents the state of a database under upgrade. This happens during Maintenance tasks.
        /// </summary>
        public const string Upgrading = "Upgrading";
        /// <summary>
        /// Represents the state of a database being created.
        /// </summary>
        public const string Creating = "Creating";
        /// <summary>
        /// Represents the state of a database being dropped.
        /// </summary>
        public const string Dropping = "Dropping";
        /// <summary>
        /// Represents the state of a database being restored.
        /// </summary>
        public const string Restoring = "Restoring";
        /// <summary>
        /// Represents a database in an error state.
        /// </summary>
        public const string Error = "Error";
        /// <summary>
        /// Represents a database where we're currently resolving conflicts between server data and local data. This happens during Maintenance tasks.
        /// </summary>
        public const string ResolvingConflicts = "ResolvingConflicts";
        /// <summary>
        /// Represents a database where the unit is cleaning up stale files at startup.
        /// </summary>
        public const string Cleanup = "Cleanup";

        /// <summary>
        /// Lists all thirteen database states in declaration order. The order follows the
        /// declarations, not any sequence the database passes through, so a position in this list
        /// says nothing about which state comes earlier or later. Any comparison against this list
        /// is case-sensitive, and because the list is shared, changing it affects every caller.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "Startup", "Disconnected", "Connected", "BackingUp", "WaitingForUpgrade", "Upgrading", "Creating", "Dropping", "Restoring", "Error", "ResolvingConflicts", "Cleanup" };
    }
}
