namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The role agent application object.
    /// </summary>
    public interface IRoleAgentApplication : IFieldObject
    {
        /// <summary>
        /// Gets or sets the application manifest.
        /// </summary>
        Guid AppId { get; set; }

        /// <summary>
        /// Gets or sets the server guid that hosts the application.
        /// </summary>
        Guid ServerId { get; set; }
    }
}
