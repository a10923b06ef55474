namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The rest role config.
    /// </summary>
    public interface IRestRoleConfig : IFieldObject
    {
        /// <summary>
        /// Gets or sets the plugin type.
        /// </summary>
        Guid PluginType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the role supports 64 bits.
        /// </summary>
        bool Supports64Bits { get; set; }

        /// <summary>
        /// Gets or sets the service domain.
        /// </summary>
        string ServiceDomain { get; set; }

        /// <summary>
        /// Gets or sets the plugin assembly location.
        /// </summary>
        string PluginAssemblyLocation { get; set; }

        /// <summary>
        /// Gets or sets the plugin type full name.
        /// </summary>
        string PluginTypeFullName { get; set; }
    }
}
