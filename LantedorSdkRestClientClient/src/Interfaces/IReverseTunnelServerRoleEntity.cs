namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interface for the ReverseTunnelServer role.
    /// </summary>
    public interface IReverseTunnelServerRoleEntity : IRoleEntity
    {
        /// <summary>
        /// Gets or sets the value of the server side Whether the reverse tunnel should be encrypted for all connections.
        /// IF NONE, no encryption is forced on sites and the sites are able to specify if they want the reverse tunnel to be encrypted.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// If specified, the type of encryption that should be used by sites to communicate. This setting overrides any site setting. Use None to force the sites to use the encryption setting they have specified.
        /// </remarks>
        [Field("GlobalEncryptionMode")]
        string GlobalEncryptionMode { get; set; }

        /// <summary>
        /// Gets or sets the value of the server side The highest port number used in the range of available ports allocated to the reverse tunneling redirectors.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Highest port number in the range that is allocated to the redirector to use for incoming client connections (end of the range).
        /// </remarks>
        [Field("GlobalTcpPortRangeEnd")]
        int GlobalTcpPortRangeEnd { get; set; }

        /// <summary>
        /// Gets or sets the value of the server side The lowest port number used in the range of available ports allocated to the reverse tunneling redirectors.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Lowest port number in the range that is allocated to the redirector to use for incoming client connections (start of the range).
        /// </remarks>
        [Field("GlobalTcpPortRangeStart")]
        int GlobalTcpPortRangeStart { get; set; }

        /// <summary>
        /// Adds a SITE to the collection of managed SITE objects using REST method PostSites().
        /// </summary>
        /// <param name="value">A Site.</param>
        /// <param name="token">Optional task cancellation token.</param>
        /// <returns>Task of Uri.</returns>
        Task<string> AddSitesAsync(ISite value, CancellationToken? token = null);

        /// <summary>
        /// Removes a SITE from the collection of managed SITE objects using REST method DeleteSites().
        /// </summary>
        /// <param name="name">Name of the site to remove.</param>
        /// <param name="token">Optional task cancellation token.</param>
        /// <returns>Task of IRestResponse.</returns>
        Task<IRestResponse> DeleteSitesAsync(string name, CancellationToken? token = null);
    }
}
