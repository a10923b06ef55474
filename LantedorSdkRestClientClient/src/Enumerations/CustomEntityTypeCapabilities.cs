using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Describes the capabilities of the CustomEntityType.
    /// </summary>
    public class CustomEntityTypeCapabilities
    {
        /// <summary>
        /// None.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// Indicates that users can create and delete CustomEntities of this type using the Lantedor™ Config Tool.
        /// </summary>
        public const string CreateDelete = "CreateDelete";
        /// <summary>
        /// Indicates that CustomEntities of this type may be placed on a Map.
        /// </summary>
        public const string MapSupport = "MapSupport";
        /// <summary>
        /// Indicates that CustomEntities of this type will show their state.
        /// This will be the case for I/O, doors, inputs and other field devices.
        /// </summary>
        public const string HasRunningState = "HasRunningState";
        /// <summary>
        /// Indicates that the CustomEntities of this type will be visible through a Federation™.
        /// </summary>
        public const string CanBeFederated = "CanBeFederated";
        /// <summary>
        /// Indicates that CustomEntities of this type may be hidden to make space in the configuration interface.
        /// </summary>
        public const string IsVisible = "IsVisible";
        /// <summary>
        /// Indicates that CustomEntities of this type will show their maintenance state, such as Maintenance Mode.
        /// </summary>
        public const string MaintenanceMode = "MaintenanceMode";

        /// <summary>
        /// Lists each capability name once, in declaration order. Nothing here combines
        /// capabilities, so a value that holds several of them has to be split by the caller before
        /// it is checked against this list. The list instance is shared by all callers.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "CreateDelete", "MapSupport", "HasRunningState", "CanBeFederated", "IsVisible", "MaintenanceMode" };
    }
}
