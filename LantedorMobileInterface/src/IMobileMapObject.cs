using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Mobile map object interface
    /// </summary>
    public interface IMobileMapObject : IMapObject, IFieldObject
    {
        /// <summary>Name</summary>
        [Field("Name")]
        string Name { get; set; }
    }
}
