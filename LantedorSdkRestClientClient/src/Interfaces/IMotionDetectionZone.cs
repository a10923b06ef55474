#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Archiver, ArchiverExtension, CarRecognition, CommunicationCenter, DatabaseBackupServer, DatabaseReplicationServer,
    /// DataTransport, DirectoryRole, DockingStation, EntityReplicationRoute, EntityReplicationService, Federation,
    /// LantedorPatrollerTMProvider, GWebService, HealthMonitor, HID, HLSGatewayRole, Importer, LicensePlateRecognition,
    /// LocationBasedAccessControl, Logbook, LogForensic, Media Gateway, Metadata, MobileServer, MonitoringRole, MSSQLServer,
    /// MuxRedirectorService, Notification, Omnicast, OMNI-SERVER, OMNI-SERVICEMANAGER, OMNI-SYSFARM, OpenStreetMapTiles, ORACLE,
    /// PACSRole, Request Manager, Review, SharingLocalRoute, STREAM_REDIRECTOR_SERVER, TrafficAnalysis
    /// </summary>
    public interface IMotionDetectionZone : IFieldObject
    {
        /// <summary>
        /// Motion zone settings carried as a field object; every member except Id is nullable, so a
        /// null value can stand for a setting the server did not send.
        /// </summary>
        int Id
        {
            get;
            set;
        }

        /// <summary>
        /// The macro-block size and map size describe the grid the zone is drawn on; they are kept
        /// as separate nullable values and nothing here checks that they agree.
        /// </summary>
        int? MacroBlockHeight
        {
            get;
            set;
        }

        int? MacroBlockWidth
        {
            get;
            set;
        }

        int? MapHeight
        {
            get;
            set;
        }

        int? MapWidth
        {
            get;
            set;
        }

        /// <summary>
        /// The on/off event and threshold values come as separate nullable pairs, so one side of a
        /// pair can be set while the other stays null.
        /// </summary>
        int? MotionOffEvent
        {
            get;
            set;
        }

        int? MotionOffThreshold
        {
            get;
            set;
        }

        int? MotionOnEvent
        {
            get;
            set;
        }

        int? MotionOnThreshold
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable like the other zone settings; no range is enforced at this level.
        /// </summary>
        int? Sensitivity
        {
            get;
            set;
        }
    }
}
