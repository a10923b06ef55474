/*
 * Two info strings, mapped by the Field attribute to the server fields named 0 and 1.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomInfo : IFieldObject
    {
        [Field("0")]
        string Info0 { get; set; }
        [Field("1")]
        string Info1 { get; set; }
    }
}
