using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Setting for a Kind
    /// </summary>
    public interface ISetting : IFieldObject
    {
        /// <summary>
        /// Key and value are both plain strings, so any typed value must be converted by the
        /// caller.
        /// </summary>
        string Key { get; set; }

        string Value { get; set; }
    }
}
