/*
 * Maps entity type names written as plural identifiers, such as "Cameras", to display labels
 * fetched from ResourcesProvider, and maps those labels back again. Convert finds the name in a
 * switch and returns unknown names unchanged. ConvertBack compares the label with one resource
 * string after another and returns "None" when nothing matches. Both directions must pair each
 * name with the same resource key, or a label shown to the user will not convert back to its type.
 * Nothing is cached here: each conversion fetches its labels again.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;

namespace Lantedor.Mobile.Windows.Controls.Converters
{

    /// <summary>
    /// Converts entity type name between native and UI representations.
    /// </summary>
    /// <seealso cref="Lantedor.Mobile.Core.Converter.ValueConverter{System.String, System.String}" />
    public class EntityTypeToStringConverter : ValueConverter<string, string>
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override string Convert(string value)
        {
            // ToString on a string returns the same text, so type equals value; a null value
            // throws a NullReferenceException here, before any lookup runs.
            var type = value.ToString();

            // A switch on a string uses exact, case-sensitive ordinal matching, so input such as
            // "cameras" or "Camera" skips every case and reaches the default branch.
            switch (type)
            {
                // Each case returns the resource text for one key. A key does not always follow
                // its type name, as with AccessRules and the ACCESSPOINTRULE key, and ConvertBack
                // must test the very same key for the pair to round-trip.
                case "AccessPoints":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINT");

                case "AccessRules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTRULE");

                case "Agents":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_AGENT");

                case "Alarms":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ALARM");

                case "AnalogMonitorGroups":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MONITORGROUP");

                case "AnalogMonitors":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ANALOGMONITOR");

                case "Applications":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_APPLICATION");

                // Areas, Doors, Elevators and Zones each have their own ACCESSPOINTGROUP_ key, so
                // their labels can differ and ConvertBack can tell them apart.
                case "Areas":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_AREA");

                case "Assets":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ASSET");

                case "Badges":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_BADGE");

                case "Cameras":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CAMERA");

                case "CardholderGroups":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERSONGROUP");

                case "Cardholders":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERSON");

                case "CashRegisters":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CASHREGISTER");

                case "Credentials":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CREDENTIAL");

                case "CustomEntities":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CUSTOMENTITY");

                case "Devices":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_DEVICE");

                case "Doors":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_DOOR");

                case "Elevators":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_ELEVATOR");

                case "Files":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_FILE");

                case "FusionStreams":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_FUSIONSTREAM");

                // Hotlists, MlpiRules, OvertimeRules, PermitRules and SharedPermitRules take keys
                // under the LPR_ prefix, each with a different suffix, so each label is its own
                // resource entry.
                case "Hotlists":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_HOTLIST_RULE");

                case "InterfaceModules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTERFACE_MODULE");

                case "IntrusionAreas":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTRUSION_AREA");

                case "IntrusionUnits":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTRUSION_UNIT");

                case "Keyboards":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_KEYBOARD");

                case "LprUnits":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_UNIT");

                case "Macros":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MACRO");

                // Maps uses STR_MAPS rather than an STE_ENTITY_TYPE_NAME_ key, while TilePlugins
                // below uses the _MAP key; if both resources give the same text, ConvertBack
                // returns "Maps" for it because that test comes first.
                case "Maps":
                    return ResourcesProvider.GetString("STR_MAPS");

                case "MlpiRules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_MLPI_RULE");

                case "Monitors":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MONITOR");

                case "Networks":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_NETWORK");

                case "OutputBehaviors":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_OUTPUTBEHAVIOR");

                case "OvertimeRules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_OVERTIME_RULE");

                case "ParkingRules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARKING_RULE");

                case "ParkingZones":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARKING_ZONE");

                case "Partitions":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARTITION");

                case "Patrollers":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_AUTOPATROLLER");

                case "PermitRules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_PERMIT_RESTRICTION_RULE");

                case "Permits":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERMIT");

                case "Roles":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ROLE");

                case "Routes":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ROUTE");

                // ScheduledTasks and Schedules use the TASKSCHEDULER and COVERAGE keys; a change
                // to either key has to be repeated in the matching ConvertBack branch.
                case "ScheduledTasks":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TASKSCHEDULER");

                case "Schedules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_COVERAGE");

                case "Sequences":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SEQUENCE");

                case "Servers":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SERVER");

                case "SharedPermitRules":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_SHARED_PERMIT_RULE");

                case "Streams":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_STREAM");

                case "SystemConfigurations":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SYSTEMCONFIG");

                case "ThreatLevels":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_THREATLEVEL");

                case "TileLayouts":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TILELAYOUT");

                case "TilePlugins":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MAP");

                case "TransferGroups":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TRANSFER_GROUP");

                case "Units":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_UNIT");

                case "UserGroups":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_USERGROUP");

                // The keys for UserTasks (REPORTTEMPLATE) and Visitors (GUEST) cannot be derived
                // from the type names; these pairs are fixed only by the case labels here and the
                // ConvertBack branches.
                case "UserTasks":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_REPORTTEMPLATE");

                case "Users":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_USER");

                case "VideoUnits":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_VIDEOUNIT");

                case "Visitors":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_GUEST");

                case "Zones":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_ZONE");

                // Correlation and Incident are singular, unlike the plural names above, so callers
                // must pass them exactly in that form to get a label.
                case "Correlation":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CORRELATION");

                case "Incident":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INCIDENT");

                // Shapes uses STE_ENTITY_TYPE_SHAPE, without the _NAME_ segment that the other
                // keys carry.
                case "Shapes":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_SHAPE");

                // Reuses the incident label and appends the literal " (Mission Control)". If the
                // incident label were "Incident", the result would be "Incident (Mission
                // Control)", which differs from the plain Incident label, so ConvertBack can tell
                // the two apart.
                case "MCIncident":
                    return ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INCIDENT") + " (Mission Control)";
                    
                // Unmatched names come back unchanged rather than raising an error, so a caller
                // gets the raw type name as the label.
                default:
                    return type;
            }
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        public override string ConvertBack(string entityName)
        {
            // Tests the label against each resource string from top to bottom and returns at the
            // first equal one. String == is ordinal and case-sensitive, and a null label equals no
            // non-null resource text. Each test fetches its resource again, so an unmatched label
            // costs one lookup per branch.
            if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINT"))
            {
                // Each branch returns the type name whose case in Convert fetches the same key, so
                // Convert followed by ConvertBack restores the original name as long as the labels
                // are distinct.
                return "AccessPoints";
            }
            if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTRULE"))
            {
                // This test follows the AccessPoints one, so the ACCESSPOINT and ACCESSPOINTRULE
                // keys must give different texts, or AccessRules can never be returned.
                return "AccessRules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_AGENT"))
            {
                return "Agents";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ALARM"))
            {
                return "Alarms";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MONITORGROUP"))
            {
                return "AnalogMonitorGroups";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ANALOGMONITOR"))
            {
                return "AnalogMonitors";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_APPLICATION"))
            {
                return "Applications";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ASSET"))
            {
                return "Assets";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_BADGE"))
            {
                return "Badges";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CAMERA"))
            {
                return "Cameras";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERSONGROUP"))
            {
                return "CardholderGroups";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERSON"))
            {
                return "Cardholders";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CASHREGISTER"))
            {
                return "CashRegisters";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CREDENTIAL"))
            {
                return "Credentials";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CUSTOMENTITY"))
            {
                return "CustomEntities";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_DEVICE"))
            {
                return "Devices";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_DOOR"))
            {
                return "Doors";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_ELEVATOR"))
            {
                return "Elevators";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_FILE"))
            {
                return "Files";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_FUSIONSTREAM"))
            {
                return "FusionStreams";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_HOTLIST_RULE"))
            {
                return "Hotlists";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTERFACE_MODULE"))
            {
                return "InterfaceModules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTRUSION_AREA"))
            {
                return "IntrusionAreas";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INTRUSION_UNIT"))
            {
                return "IntrusionUnits";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_KEYBOARD"))
            {
                return "Keyboards";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_UNIT"))
            {
                return "LprUnits";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MACRO"))
            {
                return "Macros";
            }
            else if (entityName == ResourcesProvider.GetString("STR_MAPS"))
            {
                // Reached only when the label equals the STR_MAPS text; this test comes before the
                // TilePlugins one, so it wins when the two texts are the same.
                return "Maps";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_MLPI_RULE"))
            {
                return "MlpiRules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MONITOR"))
            {
                return "Monitors";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_NETWORK"))
            {
                return "Networks";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_OUTPUTBEHAVIOR"))
            {
                return "OutputBehaviors";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_OVERTIME_RULE"))
            {
                return "OvertimeRules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARKING_RULE"))
            {
                return "ParkingRules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARKING_ZONE"))
            {
                return "ParkingZones";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PARTITION"))
            {
                return "Partitions";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_AUTOPATROLLER"))
            {
                return "Patrollers";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_PERMIT_RESTRICTION_RULE"))
            {
                return "PermitRules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERMIT"))
            {
                return "Permits";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ROLE"))
            {
                return "Roles";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ROUTE"))
            {
                return "Routes";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TASKSCHEDULER"))
            {
                return "ScheduledTasks";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_COVERAGE"))
            {
                // Reached for the COVERAGE text, the same key Convert uses for Schedules.
                return "Schedules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SEQUENCE"))
            {
                return "Sequences";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SERVER"))
            {
                return "Servers";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_SHARED_PERMIT_RULE"))
            {
                return "SharedPermitRules";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_STREAM"))
            {
                return "Streams";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SYSTEMCONFIG"))
            {
                return "SystemConfigurations";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_THREATLEVEL"))
            {
                return "ThreatLevels";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TILELAYOUT"))
            {
                return "TileLayouts";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_MAP"))
            {
                // TilePlugins maps back from the text of the _MAP key, not from STR_MAPS,
                // mirroring Convert.
                return "TilePlugins";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_TRANSFER_GROUP"))
            {
                return "TransferGroups";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_UNIT"))
            {
                return "Units";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_USERGROUP"))
            {
                return "UserGroups";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_REPORTTEMPLATE"))
            {
                return "UserTasks";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_USER"))
            {
                return "Users";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_VIDEOUNIT"))
            {
                return "VideoUnits";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_GUEST"))
            {
                // Visitors comes back from the GUEST text, the reverse of the Convert case for
                // that name.
                return "Visitors";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_ZONE"))
            {
                return "Zones";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_CORRELATION"))
            {
                return "Correlation";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INCIDENT"))
            {
                // The test is whole-string equality, so the Mission Control label, which carries
                // extra text, fails here and reaches its own branch below; the order of the two
                // tests does not affect which one matches.
                return "Incident";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_ACCESSPOINTGROUP_AREA"))
            {
                // Areas is tested near the end, while Convert lists it near the top. Order matters
                // only if an earlier resource text equals the area label, in which case that
                // earlier type is returned instead.
                return "Areas";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_SHAPE"))
            {
                return "Shapes";
            }
            else if (entityName == ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_INCIDENT") + " (Mission Control)")
            {
                // The Mission Control label is rebuilt the same way Convert builds it, by
                // appending the literal to the incident text; the two concatenations must stay
                // identical for the pair to round-trip.
                return "MCIncident";
            }
            // Unlike Convert, which passes unknown input through, an unmatched label gives the
            // literal "None". Converting an unknown type name and then converting it back
            // therefore yields "None", not the name.
            return "None";
        }
    }
}
