#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Archiver, ArchiverExtension, CarRecognition, CommunicationCenter, DataTransport, DirectoryRole, DockingStation,
    /// LantedorPatrollerTMProvider, GWebService, HealthMonitor, HID, HLSGatewayRole, ImporterRole, LicensePlateRecognition,
    /// LocationBasedAccessControl, LogForensic, Media Gateway, Metadata, MobileServer, MonitoringRole, MuxRedirectorService,
    /// Notification, Omnicast, OMNI-SERVER, OMNI-SERVICEMANAGER, OMNI-SYSFARM, OpenStreetMapTiles, ORACLE, PACSRole, Request Manager,
    /// SharingLocalRoute, STREAM_REDIRECTOR_SERVER, TrafficAnalysis
    /// </summary>
    public interface INTPSetting : IFieldObject
    {
        /// <summary>
        /// PollTimeout and Port are nullable, so either can be left unset while Server is filled
        /// in; no range is checked for the port.
        /// </summary>
        int? PollTimeout
        {
            get;
            set;
        }

        int? Port
        {
            get;
            set;
        }

        string Server
        {
            get;
            set;
        }
    }
}
