namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// Interface for the Rest Security Center Federation role.
    /// </summary>
    public interface ISecurityCenterFederationRoleEntity : IFederationBaseRoleEntity
    {
        /// <summary>
        /// Gets or sets the value of the Default stream usage for a federated video source.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The stream usage to use by default with federated video sources for which the administrator has not assigned a specific stream usage.
        /// </remarks>
        [Field("DefaultStreamUsage")]
        string DefaultStreamUsage { get; set; }

        /// <summary>
        /// Gets or sets the value of the The administrator has enabled the federation of alarms..
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Federate alarms from the remote system, making them accessible on the local Security Desk.
        /// </remarks>
        [Field("FederateAlarms")]
        bool FederateAlarms { get; set; }

        /// <summary>
        /// Gets or sets the value of the Forward directory reports from federated hosts.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Forward directory report results from other directories.
        /// </remarks>
        [Field("ForwardDirectoryReports")]
        bool ForwardDirectoryReports { get; set; }

        /// <summary>
        /// Gets or sets the value of the Time period, in milliseconds, before restoring a resilient connection if it was lost.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// How long to wait, in milliseconds, to give a chance to the federated host to reestablish communications.
        /// </remarks>
        [Field("ResiliencyTimeoutInMilliseconds")]
        int ResiliencyTimeoutInMilliseconds { get; set; }

        /// <summary>
        /// Gets the value of the Whether to limit the access to devices and cameras that belong to a specific area.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Limit access to devices and cameras to only those that belong to a specific area.
        /// </remarks>
        [Field("RootAreaId")]
        Guid RootAreaId { get; }

        /// <summary>
        /// Gets or sets the value of the Whether the federation attempts to reconnect when the connection was lost.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Whether the federation attempts to reconnect when the connection was lost.
        /// </remarks>
        [Field("UseResilientConnection")]
        bool UseResilientConnection { get; set; }

        /// <summary>
        /// Method that returns a collection of Events using GET method GetEvents.
        /// </summary>
        /// <returns>A task of ObservableCollection of FederationEvents.</returns>
        Task<ObservableCollection<IFederationEvent>> GetEventsAsync();
    }
}
