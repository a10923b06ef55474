using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration of all entity kinds available in the SDK.
    /// </summary>
    public class EntityTypes
    {
        /// <summary>
        /// Undefined entity type (dummy entity).
        /// </summary>
        public const string None = "None";

        /// <summary>
        /// Entity type corresponding to the access point. 
        /// </summary>
        public const string AccessPoints = "AccessPoints";

        /// <summary>
        /// Entity type corresponding to the access rule.
        /// </summary>
        public const string AccessRules = "AccessRules";

        /// <summary>
        /// Entity type corresponding to the alarm.
        /// </summary>
        public const string Alarms = "Alarms";

        /// <summary>
        /// Entity type corresponding to the application.
        /// </summary>
        public const string Applications = "Applications";

        /// <summary>
        /// Entity type corresponding to the area.
        /// </summary>
        public const string Areas = "Areas";

        /// <summary>
        /// Entity type corresponding to the camera.
        /// </summary>
        public const string Cameras = "Cameras";

        /// <summary>
        /// Entity type corresponding to the cardholder.
        /// </summary>
        public const string Cardholders = "Cardholders";

        /// <summary>
        /// Entity type corresponding to the cardholder group.
        /// </summary>
        public const string CardholderGroups = "CardholderGroups";

        /// <summary>
        /// Entity type corresponding to the credential.
        /// </summary>
        public const string Credentials = "Credentials";

        /// <summary>
        /// Entity type corresponding to the device.
        /// </summary>
        public const string Devices = "Devices";

        /// <summary>
        /// Entity type corresponding to the door.
        /// </summary>
        public const string Doors = "Doors";

        /// <summary>
        /// Entity type corresponding to the elevator.
        /// </summary>
        public const string Elevators = "Elevators";

        /// <summary>
        /// Entity type corresponding to the role.
        /// </summary>
        public const string Roles = "Roles";

        /// <summary>
        /// Entity type corresponding to the output behaviors.
        /// </summary>
        public const string OutputBehaviors = "OutputBehaviors";

        /// <summary>
        /// Entity type corresponding to the partition.
        /// </summary>
        public const string Partitions = "Partitions";

        /// <summary>
        /// Entity type corresponding to the system configuration settings.
        /// </summary>
        /// <remarks>The parameters and source unit entities use the same type.</remarks>
        public const string SystemConfigurations = "SystemConfigurations";

        /// <summary>
        /// Entity type corresponding to the schedule.
        /// </summary>
        public const string Schedules = "Schedules";

        /// <summary>
        /// Entity type corresponding to multiple security units.
        /// </summary>
        public const string Units = "Units";

        /// <summary>
        /// Entity type corresponding to the user.
        /// </summary>
        public const string Users = "Users";

        /// <summary>
        /// Entity type corresponding to the user group.
        /// </summary>
        public const string UserGroups = "UserGroups";

        /// <summary>
        /// Entity type corresponding to the visitor.
        /// </summary>
        public const string Visitors = "Visitors";

        /// <summary>
        /// Entity type corresponding to the zone.
        /// </summary>
        public const string Zones = "Zones";

        /// <summary>
        /// Entity type corresponding to the macro.
        /// </summary>
        public const string Macros = "Macros";

        /// <summary>
        /// Entity type corresponding to the cash register.
        /// </summary>
        public const string CashRegisters = "CashRegisters";

        /// <summary>
        /// Entity type corresponding to the LPR unit.
        /// </summary>
        public const string LprUnits = "LprUnits";

        /// <summary>
        /// Entity type corresponding to the Patroller.
        /// </summary>
        public const string Patrollers = "Patrollers";

        /// <summary>
        /// Entity type corresponding to the Parking permit.
        /// </summary>
        public const string Permits = "Permits";

        /// <summary>
        /// Entity type corresponding to the License Plate hot list entity.
        /// </summary>
        public const string Hotlists = "Hotlists";

        /// <summary>
        /// Entity type corresponding to the MobileLogic Overtime rule.
        /// </summary>
        public const string OvertimeRules = "OvertimeRules";

        /// <summary>
        /// Entity type corresponding to the MobileLogic Permit rule.
        /// </summary>
        public const string PermitRules = "PermitRules";

        /// <summary>
        /// Entity type corresponding to the Shared Permit rule.
        /// </summary>
        public const string SharedPermitRules = "SharedPermitRules";

        /// <summary>
        /// Entity type corresponding to the Scheduled Task entity.
        /// </summary>
        public const string UserTasks = "UserTasks";

        /// <summary>
        /// Entity type corresponding to the Alarm Monitoring area.
        /// </summary>
        public const string IntrusionAreas = "IntrusionAreas";

        /// <summary>
        /// Entity type corresponding to the Alarm Monitoring unit.
        /// </summary>
        public const string IntrusionUnits = "IntrusionUnits";

        /// <summary>
        /// Entity type corresponding to the server.
        /// </summary>
        public const string Servers = "Servers";

        /// <summary>
        /// Entity type corresponding to the asset.
        /// </summary>
        public const string Assets = "Assets";

        /// <summary>
        /// Entity type corresponding to the video unit.
        /// </summary>
        public const string VideoUnits = "VideoUnits";

        /// <summary>
        /// Entity type corresponding to the file entity.
        /// </summary>
        /// <remarks>Unlike the C# SDK, this type of entity don't have a dedicated class in the REST API</remarks>
        public const string Files = "Files";

        /// <summary>
        /// Entity type corresponding to the monitor.
        /// </summary>
        public const string Monitors = "Monitors";

        /// <summary>
        /// Entity type corresponding to the threat level.
        /// </summary>
        public const string ThreatLevels = "ThreatLevels";

        /// <summary>
        /// Entity type corresponding to the stream.
        /// </summary>
        public const string Streams = "Streams";

        /// <summary>
        /// Entity type corresponding to the network.
        /// </summary>
        public const string Networks = "Networks";

        /// <summary>
        /// Entity type corresponding to the agent.
        /// </summary>
        /// <remarks>Unlike the C# SDK, the plugin and the agents entities use the same type.</remarks>
        public const string Agents = "Agents";

        /// <summary>
        /// Entity type corresponding to the route.
        /// </summary>
        public const string Routes = "Routes";

        /// <summary>
        /// Entity type corresponding to the badge template.
        /// </summary>
        public const string Badges = "Badges";

        /// <summary>
        /// Entity type corresponding to the sequence.
        /// </summary>
        public const string Sequences = "Sequences";

        /// <summary>
        /// Entity type corresponding to the tile plugin.
        /// </summary>
        public const string TilePlugins = "TilePlugins";

        /// <summary>
        /// Entity type corresponding to the MLPI rule.
        /// </summary>
        public const string MlpiRules = "MlpiRules";

        /// <summary>
        /// Entity type corresponding to the scheduled task.
        /// </summary>
        public const string ScheduledTasks = "ScheduledTasks";

        /// <summary>
        /// Entity type corresponding to the analog monitor.
        /// </summary>
        public const string AnalogMonitors = "AnalogMonitors";

        /// <summary>
        /// Entity type corresponding to the analog monitor group.
        /// </summary>
        public const string AnalogMonitorGroups = "AnalogMonitorGroups";

        /// <summary>
        /// Entity type corresponding to the interface module.
        /// </summary>
        public const string InterfaceModules = "InterfaceModules";

        /// <summary>
        /// Entity type corresponding to the transfer group.
        /// </summary>
        public const string TransferGroups = "TransferGroups";

        /// <summary>
        /// Entity type corresponding to the custom entity. Ex: I/O device.
        /// </summary>
        public const string CustomEntities = "CustomEntities";

        /// <summary>
        /// Entity type corresponding to a map.
        /// </summary>
        public const string Maps = "Maps";

        /// <summary>
        /// Entity type corresponding to a keyboard.
        /// </summary>
        public const string Keyboards = "Keyboards";

        /// <summary>
        /// Entity type corresponding to the archived stream.
        /// </summary>
        public const string ArchivedStreams = "ArchivedStreams";

        /// <summary>
        /// Entity type corresponding to the hardware units.
        /// </summary>
        public const string HardwareUnits = "HardwareUnits";

        /// <summary>
        /// Entity type corresponding to the parking zone.
        /// </summary>
        public const string ParkingZones = "ParkingZones";

        /// <summary>
        /// Entity type corresponding to the parking rule.
        /// </summary>
        public const string ParkingRules = "ParkingRules";

        /// <summary>
        /// Entity type corresponding to the Fusion stream entity.
        /// </summary>
        public const string FusionStreams = "FusionStreams";

        /// <summary>
        /// Entity type corresponding to the tile layout.
        /// </summary>
        public const string TileLayouts = "TileLayouts";


        /// <summary>
        /// Entity type corresponding to the door template.
        /// </summary>
        public const string DoorTemplates = "DoorTemplates";

        /// <summary>
        /// Entity type corresponding to the interface module device definitions.
        /// </summary>
        public const string InterfaceModuleDeviceDefinitions = "InterfaceModuleDeviceDefinitions";

        /// <summary>
        /// Entity type corresponding to the contact.
        /// </summary>
        public const string Contact = "Contact";

        /// <summary>
        /// Entity type corresponding to the incident.
        /// </summary>
        public const string Incident = "Incident";

        /// <summary>
        /// Entity type corresponding to the correlation
        /// </summary>
        public const string Correlation = "Correlation";

        /// <summary>
        /// Entity type corresponding to the shapes.
        /// </summary>
        public const string Shapes = "Shapes";

        /// <summary>
        /// Gets the subtypes of an entity type.
        /// </summary>
        /// <param name="entityType">The entity type.</param>
        /// <returns></returns>
        public static List<string> GetSubTypes(string entityType)
        {
            // When entity type has sub types, it will return the specific sub types.
            // Otherwise it will return an empty list.
            switch (entityType)
            {
                // Each case compares entityType with ordinal, case-sensitive string equality. Only
                // eleven of the entity kinds have subtype lists, and all the others fall through
                // to the empty list returned below.
                case AccessPoints:
                    // Returns the shared Values instance itself, not a copy, so if a caller adds
                    // to the result, the change shows up in AccessPointType.Values for everyone.
                    // The same applies to every case below.
                    return AccessPointType.Values;
                case AccessRules:
                    // AccessRules maps to AccessPointRuleType, whose name does not match the
                    // constant's name in the same way that the other pairs do.
                    return AccessPointRuleType.Values;
                case Applications:
                    return ApplicationType.Values;
                case Cameras:
                    return CameraTypes.Values;
                case Devices:
                    return DeviceType.Values;
                case Schedules:
                    return ScheduleType.Values;
                case Zones:
                    return ZoneType.Values;
                case LprUnits:
                    return LprUnitType.Values;
                case Servers:
                    return ServerType.Values;
                case Streams:
                    return StreamType.Values;
                case InterfaceModules:
                    // InterfaceModules maps to AccessControlInterfaceType, which is not the type
                    // whose name matches the constant.
                    return AccessControlInterfaceType.Values;
            }
            // A null, unknown or case-mismatched entityType lands here, never throws, and gets a
            // fresh empty list each time. Callers can therefore change this result freely, but
            // they cannot tell an unknown kind apart from a kind that has no subtypes.
            return new List<string>();
        }

        /// <summary>
        /// Must stay in step with the constants above. GetSubTypes does not use this list, so a
        /// kind can be added here without having subtypes, and a kind can have subtypes without
        /// being listed here.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "AccessPoints", "AccessRules", "Alarms", "Applications", "Areas", "Cameras", "Cardholders", "CardholderGroups", "Credentials", "Devices", "Doors", "Elevators", "Roles", "OutputBehaviors", "Partitions", "SystemConfigurations", "Schedules", "Units", "Users", "UserGroups", "Visitors", "Zones", "Macros", "CashRegisters", "LprUnits", "Patrollers", "Permits", "Hotlists", "OvertimeRules", "PermitRules", "SharedPermitRules", "UserTasks", "IntrusionAreas", "IntrusionUnits", "Servers", "Assets", "VideoUnits", "Files", "Monitors", "ThreatLevels", "Streams", "Networks", "Agents", "Routes", "Badges", "Sequences", "TilePlugins", "MlpiRules", "ScheduledTasks", "AnalogMonitors", "AnalogMonitorGroups", "InterfaceModules", "TransferGroups", "CustomEntities", "Maps", "Keyboards", "ArchivedStreams", "HardwareUnits", "ParkingZones", "ParkingRules", "FusionStreams", "TileLayouts", "DoorTemplates", "InterfaceModuleDeviceDefinitions", "Contact", "Incident", "Correlation", "Shapes" };
    }
}
