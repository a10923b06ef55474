#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface INetworkEntity : IEntity, IRestObject
    {
        /// <summary>
        /// These writable fields carry FieldValidFlags(2u), the same flag value as the proxy,
        /// public address and transport fields below, so they form one field group for reads and
        /// updates.
        /// </summary>
        [Field("IPv4AddressPrefix")]
        [FieldValidFlags(2u)]
        string IPv4AddressPrefix
        {
            get;
            set;
        }

        [Field("IPv4NetworkMask")]
        [FieldValidFlags(2u)]
        string IPv4NetworkMask
        {
            get;
            set;
        }

        [Field("IPv6Prefix")]
        [FieldValidFlags(2u)]
        string IPv6Prefix
        {
            get;
            set;
        }

        /// <summary>
        /// Not nullable, so an unset prefix length reads as 0.
        /// </summary>
        [Field("IPv6PrefixLength")]
        [FieldValidFlags(2u)]
        int IPv6PrefixLength
        {
            get;
            set;
        }

        /// <summary>
        /// IsDefaultNetwork, ParentRoute and SupportsIpv6 have getters only, so the client can read
        /// them but never writes them back.
        /// </summary>
        [Field("IsDefaultNetwork")]
        bool IsDefaultNetwork
        {
            get;
        }

        [Field("ParentRoute")]
        Guid ParentRoute
        {
            get;
        }

        /// <summary>
        /// Guid fields are not nullable; an unset reference reads as Guid.Empty.
        /// </summary>
        [Field("ProxyServer")]
        [FieldValidFlags(2u)]
        Guid ProxyServer
        {
            get;
            set;
        }

        [Field("PublicAddress")]
        [FieldValidFlags(2u)]
        string PublicAddress
        {
            get;
            set;
        }

        [Field("RemoteStreamLocatorId")]
        [FieldValidFlags(2u)]
        Guid RemoteStreamLocatorId
        {
            get;
            set;
        }

        [Field("SupportedTransports")]
        [FieldValidFlags(2u)]
        string SupportedTransports
        {
            get;
            set;
        }

        [Field("SupportsIpv6")]
        bool SupportsIpv6
        {
            get;
        }

        /// <summary>
        /// Gets all the entities in the PublicServers collection.
        /// </summary>
        /// <returns>ObservableCollection containing all the PublicServers entities.</returns>
        [FieldValidFlags(2u)]
        Task<ObservableCollection<IPublicServer>> GetPublicServersAsync();

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Routes collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(16u)]
        Task<ObservableCollection<IEntity>> GetRoutesAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Servers collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(4096u)]
        Task<ObservableCollection<IEntity>> GetServersAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the SubNetworks collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(4u)]
        Task<ObservableCollection<IEntity>> GetSubNetworksAsync(IQueryFilter query = null);
    }
}
