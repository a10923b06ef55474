namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Rest secure data object.
    /// </summary>
    public interface ISecureData : IFieldObject
    {
        /// <summary>
        /// Gets or sets the ID of the key.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the key's base 64 value.
        /// </summary>
        string Payload { get; set; }
    }
}
