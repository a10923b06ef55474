namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A Role server object.
    /// </summary>
    public interface IRoleServer : IFieldObject
    {
        /// <summary>
        /// Gets or sets server Guid.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the network interface assigned to this role.
        /// </summary>
        string RoleServerNetworkInterface { get; set; }

        /// <summary>
        /// Gets or sets the order of the server if multiple servers are assigned to this role.
        /// </summary>
        int? RoleServerOrder { get; set; }
    }
}
