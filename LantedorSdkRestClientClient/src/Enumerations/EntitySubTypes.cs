/*
 * Gives each listed entity type a static list of sub type names, several of which start empty.
 * Each list is one mutable List<string> shared by the whole process, so adding to or removing from
 * Values changes it for every reader.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    // The sub types of the entity types that have some, as this client knows them.

    public class AccessPointType
    {
        /// <summary>
        /// Holds four names; a lookup by name is case-sensitive, as List.Contains uses string
        /// equality.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Any", "Door", "Elevator", "FloorSelector" };
    }

    public class AccessPointRuleType
    {
        /// <summary>
        /// Empty, so any check of a name against this list finds nothing.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string>();
    }

    public class ApplicationType
    {
        public static List<string> Values { get; private set; } = new List<string>();
    }

    public class CameraTypes
    {
        public static List<string> Values { get; private set; } = new List<string> { "Camera", "PTZCamera", "GhostCamera" };
    }

    public class ScheduleType
    {
        public static List<string> Values { get; private set; } = new List<string>();
    }

    public class ZoneType
    {
        public static List<string> Values { get; private set; } = new List<string>();
    }

    public class ServerType
    {
        public static List<string> Values { get; private set; } = new List<string>();
    }

    public class StreamType
    {
        public static List<string> Values { get; private set; } = new List<string>();
    }

    public class AccessControlInterfaceType
    {
        public static List<string> Values { get; private set; } = new List<string>();
    }
}
