#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Annotation, Archiver, ArchiverExtension, Archives, AuxiliaryArchiver, CarRecognition, CommunicationCenter,
    /// DatabaseBackupServer, DatabaseReplicationServer, DataTransport, DirectoryRole, DockingStation, EntityReplicationRoute,
    /// EntityReplicationService, Federation, LantedorPatrollerTMProvider, HealthMonitor, HID, HLSGatewayRole, Importer,
    /// LicensePlateRecognition, LocationBasedAccessControl, Logbook, LogForensic, Media Gateway, Metadata, MobileServer,
    /// MonitoringRole, MSSQLServer, MSSQLServerLocal, MSSQLServerNetwork, MuxRedirectorService, Notification, Omnicast,
    /// OMNI-SERVER, OMNI-SERVICEMANAGER, OMNI-SYSFARM, OpenStreetMapTiles, ORACLE, PACSRole, Review, SharingLocalRoute,
    /// STREAM_REDIRECTOR_SERVER, TrafficAnalysis
    /// </summary>
    public interface IMotionReport : ICameraReport, IBaseReport
    {
        /// <summary>
        /// Nullable so the report can be sent without a motion threshold; the camera and base
        /// report members come from the inherited interfaces.
        /// </summary>
        int? MotionThreshold
        {
            get;
            set;
        }
    }
}
