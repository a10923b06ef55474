namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;

    /// <summary>
    /// Generic interface of a REST service.
    /// </summary>
    public interface IRestService
    {
        /// <summary>
        /// Gets the Rest API version.
        /// </summary>
        Version RestVersion { get; }
    }
}
