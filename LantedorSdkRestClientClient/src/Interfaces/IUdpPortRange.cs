/*
 * Holds a UDP port range as int lower and upper bounds, both settable.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// UDP port range
    /// </summary>
    public interface IUdpPortRange : IFieldObject
	{
        int LowerBound { get; set; }
        int UpperBound { get; set; }
    }
}
