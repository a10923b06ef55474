/*
 * Translates the SDK's entity type keys two ways: to the model class for that kind of entity, and
 * to a localized display name. EntityTypesToType runs each key of a list through EntityTypeToType
 * and keeps only the keys that resolve. GetFriendlyName works on one key at a time as a string
 * extension. Both lookups are plain string switches with no shared state, so they can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using EntityType = Lantedor.Sdk.Rest.Client.Client.Enumerations.EntityTypes;

namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    /// <summary>
    /// Every key that EntityTypeToType maps also has a case in GetFriendlyName, but not the
    /// reverse, so a key can have a display name and still yield no model type.
    /// </summary>
    public static class EntityTypesHelper
    {
        /// <summary>
        /// Builds a new list in the input's order, with one entry per key that resolves. Duplicate
        /// keys give duplicate types, and a key with no case is dropped rather than kept as null.
        /// For example, MissionControlFilterEntityTypeTemplate has 8 keys, but Areas has no case,
        /// so the result holds 7 types and its indexes no longer line up with the input.
        /// </summary>
        public static IList<Type> EntityTypesToType(IList<string> entityTypes)
        {
            IList<Type> types = new List<Type>();

            // A null list throws here when enumeration starts; an empty list returns an empty
            // result.
            foreach (var entityType in entityTypes)
            {
                var type = EntityTypeToType(entityType);

                // Skipping null keeps the result free of null entries, so callers can use each
                // Type without checking.
                if (type != null)
                    types.Add(type);
            }

            return types;
        }

        /// <summary>
        /// Returns the model class for a key, matched by exact string comparison against the SDK
        /// constants. A null key, or one with no case, falls through to return null instead of
        /// throwing. Class names do not follow one rule from the key (AccessRules gives
        /// AccessPointRuleEntity, CustomEntities gives CustomEntity), so each new kind needs its
        /// own case here.
        /// </summary>
        public static Type EntityTypeToType(string entityType)
        {
            // C# string switches compare with ordinal, case-sensitive equality, so a key in
            // another casing misses its case.
            switch (entityType)
            {
                case EntityType.AccessPoints: return typeof(AccessPointEntity);
                case EntityType.AccessRules: return typeof(AccessPointRuleEntity);
                case EntityType.Agents: return typeof(AgentEntity);
                case EntityType.Alarms: return typeof(AlarmEntity);
                case EntityType.Applications: return typeof(ApplicationEntity);
                case EntityType.Cameras: return typeof(CameraEntity);
                case EntityType.CardholderGroups: return typeof(CardholderGroupEntity);
                case EntityType.Cardholders: return typeof(CardholderEntity);
                case EntityType.Credentials: return typeof(CredentialEntity);
                case EntityType.CustomEntities: return typeof(CustomEntity);
                case EntityType.Devices: return typeof(DeviceEntity);
                case EntityType.Doors: return typeof(DoorEntity);
                case EntityType.Elevators: return typeof(ElevatorEntity);
                case EntityType.Hotlists: return typeof(HotlistEntity);
                case EntityType.InterfaceModules: return typeof(InterfaceModuleEntity);
                case EntityType.IntrusionAreas: return typeof(IntrusionAreaEntity);
                case EntityType.IntrusionUnits: return typeof(IntrusionUnitEntity);
                case EntityType.LprUnits: return typeof(LprUnitEntity);
                case EntityType.Macros: return typeof(MacroEntity);
                case EntityType.Maps: return typeof(MapEntity);
                case EntityType.Networks: return typeof(NetworkEntity);
                case EntityType.OutputBehaviors: return typeof(OutputBehaviorEntity);
                case EntityType.OvertimeRules: return typeof(OvertimeRuleEntity);
                case EntityType.Partitions: return typeof(PartitionEntity);
                case EntityType.Patrollers: return typeof(PatrollerEntity);
                case EntityType.Permits: return typeof(PermitEntity);
                case EntityType.Roles: return typeof(RoleEntity);
                case EntityType.Routes: return typeof(RouteEntity);
                case EntityType.Schedules: return typeof(ScheduleEntity);
                case EntityType.Sequences: return typeof(SequenceEntity);
                case EntityType.Servers: return typeof(ServerEntity);
                case EntityType.Streams: return typeof(StreamEntity);
                case EntityType.SystemConfigurations: return typeof(SystemConfigurationEntity);
                case EntityType.ThreatLevels: return typeof(ThreatLevelEntity);
                case EntityType.TileLayouts: return typeof(TileLayoutEntity);
                case EntityType.TilePlugins: return typeof(TilePluginEntity);
                case EntityType.Units: return typeof(UnitEntity);
                case EntityType.UserGroups: return typeof(UserGroupEntity);
                case EntityType.Users: return typeof(UserEntity);
                case EntityType.VideoUnits: return typeof(VideoUnitEntity);
                case EntityType.Visitors: return typeof(VisitorEntity);
                case EntityType.Zones: return typeof(ZoneEntity);
            }

            // Reached for any key without a case, including kinds that GetFriendlyName does name,
            // such as AnalogMonitors, Badges or Files.
            return null;

        }

        /// <summary>
        /// Extension on string that returns the localized name for a key by passing a resource id
        /// to ResourcesProvider.GetString. Matching is exact and case-sensitive. A key with no case
        /// comes back unchanged, so Areas from MissionControlFilterEntityTypeTemplate shows as its
        /// raw key, and a null key returns null.
        /// </summary>
        public static string GetFriendlyName(this string entityType)
        {
            // Several keys use resource ids not named after them: Cardholders uses the PERSON id,
            // Schedules uses COVERAGE, Visitors uses GUEST, UserTasks uses REPORTTEMPLATE, and
            // Doors, Elevators and Zones share the ACCESSPOINTGROUP_ prefix. When tracing a label,
            // search by key, not by id.
            switch (entityType)
            {
                case EntityType.AccessPoints: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINT");
                case EntityType.AccessRules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTRULE");
                case EntityType.Agents: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_AGENT");
                case EntityType.Alarms: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ALARM");
                case EntityType.AnalogMonitorGroups: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MONITORGROUP");
                case EntityType.AnalogMonitors: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ANALOGMONITOR");
                case EntityType.Applications: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_APPLICATION");
                case EntityType.Assets: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ASSET");
                case EntityType.Badges: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_BADGE");
                case EntityType.Cameras: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CAMERA");
                case EntityType.CardholderGroups: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERSONGROUP");
                case EntityType.Cardholders: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERSON");
                case EntityType.CashRegisters: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CASHREGISTER");
                case EntityType.Credentials: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CREDENTIAL");
                case EntityType.CustomEntities: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CUSTOMENTITY");
                case EntityType.Devices: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_DEVICE");
                case EntityType.Doors: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_DOOR");
                case EntityType.Elevators: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_ELEVATOR");
                case EntityType.Files: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_FILE");
                case EntityType.FusionStreams: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_FUSIONSTREAM");
                case EntityType.Hotlists: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_HOTLIST_RULE");
                case EntityType.InterfaceModules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTERFACE_MODULE");
                case EntityType.IntrusionAreas: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTRUSION_AREA");
                case EntityType.IntrusionUnits: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTRUSION_UNIT");
                case EntityType.Keyboards: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_KEYBOARD");
                case EntityType.LprUnits: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_UNIT");
                case EntityType.Macros: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MACRO");
                // Maps uses an STR_ resource id, unlike the STE_ENTITY_TYPE_NAME_ ids of every
                // other case.
                case EntityType.Maps: return ResourcesProvider.GetString("STR_MAPS");
                case EntityType.MlpiRules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_MLPI_RULE");
                case EntityType.Monitors: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MONITOR");
                case EntityType.Networks: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_NETWORK");
                case EntityType.OutputBehaviors: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_OUTPUTBEHAVIOR");
                case EntityType.OvertimeRules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_OVERTIME_RULE");
                case EntityType.ParkingRules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARKING_RULE");
                case EntityType.ParkingZones: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARKING_ZONE");
                case EntityType.Partitions: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARTITION");
                case EntityType.Patrollers: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_AUTOPATROLLER");
                case EntityType.PermitRules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_PERMIT_RESTRICTION_RULE");
                case EntityType.Permits: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERMIT");
                case EntityType.Roles: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ROLE");
                case EntityType.Routes: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ROUTE");
                case EntityType.ScheduledTasks: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TASKSCHEDULER");
                case EntityType.Schedules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_COVERAGE");
                case EntityType.Sequences: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SEQUENCE");
                case EntityType.Servers: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SERVER");
                case EntityType.SharedPermitRules: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_SHARED_PERMIT_RULE");
                case EntityType.Streams: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_STREAM");
                case EntityType.SystemConfigurations: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SYSTEMCONFIG");
                case EntityType.ThreatLevels: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_THREATLEVEL");
                case EntityType.TileLayouts: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TILELAYOUT");
                // TilePlugins takes its label from the id ending in _MAP, while Maps above uses a
                // different resource, so the two kinds are labelled from separate strings.
                case EntityType.TilePlugins: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MAP");
                case EntityType.TransferGroups: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TRANSFER_GROUP");
                case EntityType.Units: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_UNIT");
                case EntityType.UserGroups: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_USERGROUP");
                case EntityType.UserTasks: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_REPORTTEMPLATE");
                case EntityType.Users: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_USER");
                case EntityType.VideoUnits: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_VIDEOUNIT");
                case EntityType.Visitors: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_GUEST");
                case EntityType.Zones: return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_ZONE");
                // MCIncident is matched as a literal rather than an SDK constant. Only this case
                // appends a fixed suffix that is not looked up in resources, so the label joins
                // the translated word with the same English text in every language.
                case "MCIncident": return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INCIDENT") + " (Mission Control)";
            }

            // Returning the key itself gives callers a non-empty label for any non-empty key that
            // has no case.
            return entityType;

        }

    }
}
