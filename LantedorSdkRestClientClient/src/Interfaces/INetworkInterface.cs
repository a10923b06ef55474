/*
 * A field object describing one network interface through five settable strings: a name, a MAC
 * address, a physical address and separate IPv4 and IPv6 addresses. Only HostBackup, Metadata and
 * SharingLocalRoute are listed as supporting it.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: HostBackup, Metadata, SharingLocalRoute
    /// </summary>
    public interface INetworkInterface : IFieldObject
    {
        /// <summary>
        /// MacAddress and PhysicalAddress are independent strings, and nothing here keeps them in
        /// step, so each one must be set on its own.
        /// </summary>
        string MacAddress
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string PhysicalAddress
        {
            get;
            set;
        }

        string IPv4
        {
            get;
            set;
        }

        string IPv6
        {
            get;
            set;
        }
    }
}
