/*
 * Names thirty-nine external system types as string constants, each text equal to its identifier,
 * and collects all of them, in declaration order, into one static list that callers can scan to
 * check or enumerate accepted values.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ExternalSystemType
    {
        /// <summary>
        /// The setter is private, so only this class can swap the list, while every caller sees the
        /// same instance. Its entries come from consts, which are fixed at compile time, so this
        /// initializer fills correctly even though it sits above their declarations.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string>() {
            None,
            Omnicast,
            ActiveDirectory,
            Test,
            Federation,
            SimulationRole,
            LicensePlateManager,
            IntrusionDetection,
            Archiver,
            StreamManagement,
            MediaProxy,
            WebSdk,
            AccessManager,
            SharingManager,
            PointOfSale,
            ZoneManagement,
            TaskAutomation,
            Audit,
            Plugin,
            HealthMonitoring,
            AuxiliaryArchiver,
            DirectoryFailover,
            PortalCoordinator,
            MediaGateway,
            Adfs,
            MapManagerRole,
            IncidentManager,
            Generic,
            WebApplication,
            UnitAssistant,
            ReverseTunnelServer,
            BwcManager,
            PrivacyProtector,
            RestRole,
            MobileRole,
            CorrelationRole,
            IngestionRole,
            MobileCredentialManagerRole,
            CloudArchiveRole
        };

        /// <summary>
        /// Holds the text "None", not null or an empty string, so it is matched and listed like
        /// every other entry and sits first, at index 0.
        /// </summary>
        public const string None = "None";

        /// <summary>
        /// Const text is copied into any assembly that uses it when that assembly is built, so
        /// changing a value here leaves such callers on the old text until they are rebuilt.
        /// </summary>
        public const string Omnicast = "Omnicast";

        public const string ActiveDirectory = "ActiveDirectory";

        public const string Test = "Test";

        public const string Federation = "Federation";

        public const string SimulationRole = "SimulationRole";

        public const string LicensePlateManager = "LicensePlateManager";

        public const string IntrusionDetection = "IntrusionDetection";

        public const string Archiver = "Archiver";

        public const string StreamManagement = "StreamManagement";

        public const string MediaProxy = "MediaProxy";

        public const string WebSdk = "WebSdk";

        public const string AccessManager = "AccessManager";

        public const string SharingManager = "SharingManager";

        public const string PointOfSale = "PointOfSale";

        public const string ZoneManagement = "ZoneManagement";

        public const string TaskAutomation = "TaskAutomation";

        public const string Audit = "Audit";

        public const string Plugin = "Plugin";

        /// <summary>
        /// Values.Contains uses ordinal, case-sensitive string equality, so "HealthMonitoring"
        /// matches while "healthmonitoring" does not.
        /// </summary>
        public const string HealthMonitoring = "HealthMonitoring";

        public const string AuxiliaryArchiver = "AuxiliaryArchiver";

        public const string DirectoryFailover = "DirectoryFailover";

        public const string PortalCoordinator = "PortalCoordinator";

        public const string MediaGateway = "MediaGateway";

        public const string Adfs = "Adfs";

        public const string MapManagerRole = "MapManagerRole";

        public const string IncidentManager = "IncidentManager";

        public const string Generic = "Generic";

        public const string WebApplication = "WebApplication";

        public const string UnitAssistant = "UnitAssistant";

        public const string ReverseTunnelServer = "ReverseTunnelServer";

        public const string BwcManager = "BwcManager";

        public const string PrivacyProtector = "PrivacyProtector";

        public const string RestRole = "RestRole";

        public const string MobileRole = "MobileRole";

        public const string CorrelationRole = "CorrelationRole";

        public const string IngestionRole = "IngestionRole";

        public const string MobileCredentialManagerRole = "MobileCredentialManagerRole";

        /// <summary>
        /// Last of the 39 entries, at Values index 38; a constant added after it is absent from
        /// Values unless appended there too.
        /// </summary>
        public const string CloudArchiveRole = "CloudArchiveRole";

    }
}
