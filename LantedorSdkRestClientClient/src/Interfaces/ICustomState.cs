/*
 * Two state strings, mapped to the server fields named 0 and 1, with the same layout as
 * ICustomInfo.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomState : IFieldObject
    {
        [Field("0")]
        string State0 { get; set; }

        [Field("1")]
        string State1 { get; set; }
    }
}
