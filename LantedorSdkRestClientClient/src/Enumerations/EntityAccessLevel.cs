using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Access level to entities functions.
    /// </summary>
    public class EntityAccessLevel
    {
        /// <summary>
        /// Add access level.
        /// </summary>
        public const string Add = "Add";
        /// <summary>
        /// Delete access level.
        /// </summary>
        public const string Delete = "Delete";
        /// <summary>
        /// Modify access level.
        /// </summary>
        public const string Modify = "Modify";
        /// <summary>
        /// View access level.
        /// </summary>
        public const string View = "View";
        /// <summary>
        /// Add an entity to a partition.
        /// </summary>
        public const string AddToPartition = "AddToPartition";
        /// <summary>
        /// Remove an entity from a partition.
        /// </summary>
        public const string RemoveFromPartition = "RemoveFromPartition";

        /// <summary>
        /// Lists the six access levels. AddToPartition and RemoveFromPartition are separate entries
        /// from Add and Delete, and checking for one does not cover the other.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Add", "Delete", "Modify", "View", "AddToPartition", "RemoveFromPartition" };
    }
}
