namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Rest version.
    /// </summary>
    public interface IRestVersion : IFieldObject
    {
        /// <summary>
        /// Gets or sets the Rest API minor version.
        /// </summary>
        int Minor { get; set; }

        /// <summary>
        /// Gets or sets the Rest API major version.
        /// </summary>
        int Major { get; set; }

        /// <summary>
        /// Gets or sets the Rest API build version.
        /// </summary>
        int Build { get; set; }

        /// <summary>
        /// Gets or sets the Rest API revision version.
        /// </summary>
        int Revision { get; set; }
    }
}
