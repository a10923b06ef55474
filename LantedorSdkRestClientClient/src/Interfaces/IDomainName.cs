/*
 * A domain name in both its fully qualified and Netbios forms.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDomainName : IFieldObject
    {
        string FullyQualifiedForm { get; set; }
        string NetbiosForm { get; set; }
    }
}
