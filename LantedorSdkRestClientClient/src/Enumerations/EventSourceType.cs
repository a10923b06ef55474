using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Defines the source category.
    /// </summary>
    public class EventSourceType
    {
        /// <summary>
        /// Source is unknown.
        /// </summary>
        public const string Unknown = "Unknown";

        /// <summary>
        /// (for internal use by Security Desk only).
        /// </summary>
        public const string ImpersonatedSource = "ImpersonatedSource";

        /// <summary>
        /// Unit is an Access Control Unit.
        /// </summary>
        public const string AccessControlUnit = "AccessControlUnit";

        /// <summary>
        /// Unit is an Access Manager.
        /// </summary>
        public const string AccessManager = "AccessManager";

        /// <summary>
        /// Unit is an Active Directory Plugin.
        /// </summary>
        public const string ActiveDirectory = "ActiveDirectory";

        /// <summary>
        /// Unit is an Archiver.
        /// </summary>
        public const string Archiver = "Archiver";

        /// <summary>
        /// Unit is an Auxiliary Archiver.
        /// </summary>
        public const string AuxiliaryArchiver = "AuxiliaryArchiver";

        /// <summary>
        /// Unit is a Video Unit acting as a Camera Source.
        /// </summary>
        public const string Camera = "Camera";

        /// <summary>
        /// Unit is a Directory.
        /// </summary>
        public const string Directory = "Directory";

        /// <summary>
        /// Unit is a Directory Failover.
        /// </summary>
        public const string DirectoryFailover = "DirectoryFailover";

        /// <summary>
        /// Unit is a Lantedor Server
        /// </summary>
        public const string LantedorServer = "LantedorServer";

        /// <summary>
        /// Unit is a Health Monitor.
        /// </summary>
        public const string HealthMonitor = "HealthMonitor";

        /// <summary>
        /// Unit is an Intrusion Detection Unit.
        /// </summary>
        public const string IntrusionDetectionUnit = "IntrusionDetectionUnit";

        /// <summary>
        /// Unit is an Intrusion Manager.
        /// </summary>
        public const string IntrusionManager = "IntrusionManager";

        /// <summary>
        /// Unit is an LPR Manager.
        /// </summary>
        public const string LPRManager = "LPRManager";

        /// <summary>
        /// Unit is an LPR Unit.
        /// </summary>
        public const string LPRUnit = "LPRUnit";

        /// <summary>
        /// Unit is a Media Router.
        /// </summary>
        public const string MediaRouter = "MediaRouter";

        /// <summary>
        /// Unit is an Omnicast Federation.
        /// </summary>
        public const string OmnicastFederation = "OmnicastFederation";

        /// <summary>
        /// Unit is a Patroller.
        /// </summary>
        public const string Patroller = "Patroller";

        /// <summary>
        /// Unit is a Point of Sale Manager.
        /// </summary>
        public const string PointOfSale = "PointOfSale";

        /// <summary>
        /// Unit is a Report Manager.
        /// </summary>
        public const string ReportManager = "ReportManager";

        /// <summary>
        /// Unit is a Security Center Federation.
        /// </summary>
        public const string SecurityCenterFederation = "SecurityCenterFederation";

        /// <summary>
        /// Unit is a Security Desk Application.
        /// </summary>
        public const string SecurityDesk = "SecurityDesk";

        /// <summary>
        /// Unit is a Video Unit.
        /// </summary>
        public const string VideoUnit = "VideoUnit";

        /// <summary>
        /// Unit is a Zone Manager.
        /// </summary>
        public const string ZoneManager = "ZoneManager";

        /// <summary>
        /// Unit is a Map Manager.
        /// </summary>
        public const string MapManager = "MapManager";

        /// <summary>
        /// Unit is an Incident Manager.
        /// </summary>
        public const string IncidentManager = "IncidentManager";

        /// <summary>
        /// Unit is a plugin.
        /// </summary>
        public const string Plugin = "Plugin";

        /// <summary>
        /// Unit is Generic.
        /// </summary>
        public const string Generic = "Generic";

        /// <summary>
        /// Unit is a web application.
        /// </summary>
        public const string WebApplication = "WebApplication";

        /// <summary>
        /// Unit is Media Gateway.
        /// </summary>
        public const string MediaGateway = "MediaGateway";

        /// <summary>
        /// Unit is Global CardHoder Synchronizer (GCS).
        /// </summary>
        public const string GlobalCardHolderSynchronisation = "GlobalCardHolderSynchronisation";

        /// <summary>
        /// Lists all thirty-two source types in declaration order, with Unknown first. The list
        /// includes ImpersonatedSource, which is documented as for internal use by Security Desk
        /// only, so a validation based on this list accepts that value too. The list is shared and
        /// mutable, and lookups against it are case-sensitive.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Unknown", "ImpersonatedSource", "AccessControlUnit", "AccessManager", "ActiveDirectory", "Archiver", "AuxiliaryArchiver", "Camera", "Directory", "DirectoryFailover", "LantedorServer", "HealthMonitor", "IntrusionDetectionUnit", "IntrusionManager", "LPRManager", "LPRUnit", "MediaRouter", "OmnicastFederation", "Patroller", "PointOfSale", "ReportManager", "SecurityCenterFederation", "SecurityDesk", "VideoUnit", "ZoneManager", "MapManager", "IncidentManager", "Plugin", "Generic", "WebApplication", "MediaGateway", "GlobalCardHolderSynchronisation" };
    }
}
