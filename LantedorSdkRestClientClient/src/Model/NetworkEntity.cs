using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Attributes;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Network Entity
    /// </summary>
    [EntityType(KnownEntityFolderNames.Networks, typeof(INetworkEntity), typeof(NetworkEntity))]
    public class NetworkEntity : Entity, INetworkEntity
    {
        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the IPv4AddressPrefix property
        /// </summary>
        [Field("IPv4AddressPrefix")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public string IPv4AddressPrefix
        {
            get { return GetField(nameof(IPv4AddressPrefix)); }

            set { SetField(value, nameof(IPv4AddressPrefix)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the IPv4NetworkMask property
        /// </summary>
        [Field("IPv4NetworkMask")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public string IPv4NetworkMask
        {
            get { return GetField(nameof(IPv4NetworkMask)); }

            set { SetField(value, nameof(IPv4NetworkMask)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the IPv6Prefix property
        /// </summary>
        [Field("IPv6Prefix")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public string IPv6Prefix
        {
            get { return GetField(nameof(IPv6Prefix)); }

            set { SetField(value, nameof(IPv6Prefix)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the IPv6PrefixLength property
        /// </summary>
        [Field("IPv6PrefixLength")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public int IPv6PrefixLength
        {
            // Goes through the generic GetField so the stored value comes back as an int rather
            // than the string form the untyped getter returns.
            get { return GetField<int>(nameof(IPv6PrefixLength)); }

            set { SetField(value, nameof(IPv6PrefixLength)); }
        }

        /// <summary>
        /// Gets the Python language syntax name corresponding to the IsDefaultNetwork property
        /// </summary>
        [Field("IsDefaultNetwork")]
        public bool IsDefaultNetwork
        {
            get { return GetField<bool>(nameof(IsDefaultNetwork)); }
        }

        /// <summary>
        /// Gets the Python language syntax name corresponding to the ParentRoute property
        /// </summary>
        [Field("ParentRoute")]
        public Guid ParentRoute
        {
            get { return GetField<Guid>(nameof(ParentRoute)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the ProxyServer property
        /// </summary>
        [Field("ProxyServer")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public Guid ProxyServer
        {
            get { return GetField<Guid>(nameof(ProxyServer)); }

            set { SetField(value, nameof(ProxyServer)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the PublicAddress property
        /// </summary>
        [Field("PublicAddress")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public string PublicAddress
        {
            get { return GetField(nameof(PublicAddress)); }

            set { SetField(value, nameof(PublicAddress)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the RemoteStreamLocatorId property
        /// </summary>
        [Field("RemoteStreamLocatorId")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public Guid RemoteStreamLocatorId
        {
            get { return GetField<Guid>(nameof(RemoteStreamLocatorId)); }

            set { SetField(value, nameof(RemoteStreamLocatorId)); }
        }

        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the SupportedTransports property
        /// </summary>
        [Field("SupportedTransports")]
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public string SupportedTransports
        {
            get { return GetField(nameof(SupportedTransports)); }

            set { SetField(value, nameof(SupportedTransports)); }
        }

        /// <summary>
        /// Gets the Python language syntax name corresponding to the SupportsIpv6 property
        /// </summary>
        [Field("SupportsIpv6")]
        public bool SupportsIpv6
        {
            get { return GetField<bool>(nameof(SupportsIpv6)); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkEntity" /> class.
        /// </summary>
        public NetworkEntity() : base(KnownEntityFolderNames.Networks)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkEntity" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public NetworkEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets the public servers asynchronous.
        /// </summary>
        /// <returns>Task&lt;ObservableCollection&lt;IPublicServer&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.LoadOnDemand)]
        public Task<ObservableCollection<IPublicServer>> GetPublicServersAsync()
        {
            return GetFieldObjectRelationAsync<PublicServer, IPublicServer>("PublicServers", "ServerId");
        }

        /// <summary>
        /// Gets the routes asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.QueryOnDemand)]
        public Task<ObservableCollection<IEntity>> GetRoutesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Routes", "Id", true, query);
        }

        /// <summary>
        /// Gets the servers asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.RelationOnDemand)]
        public Task<ObservableCollection<IEntity>> GetServersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Servers", "Id", false, query);
        }

        /// <summary>
        /// Gets the sub networks asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.SubObjectIds)]
        public Task<ObservableCollection<IEntity>> GetSubNetworksAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("SubNetworks", "Id", false, query);
        }

        /// <summary>
        /// Network Public Server
        /// </summary>
        public class PublicServer : FieldObject, IPublicServer
        {
            /// <summary>
            /// Gets or sets the Python language syntax name corresponding to the ServerId property
            /// </summary>
            [Field("ServerId")]
            public Guid ServerId
            {
                get { return GetField<Guid>(nameof(ServerId)); }

                set { SetField(value, nameof(ServerId)); }
            }

            /// <summary>
            /// Gets or sets the Python language syntax name corresponding to the PublicEndPoint property
            /// </summary>
            [Field("PublicEndPoint")]
            public string PublicEndPoint
            {
                get { return GetField(nameof(PublicEndPoint)); }

                set { SetField(value, nameof(PublicEndPoint)); }
            }

            /// <summary>
            /// Gets or sets the Python language syntax name corresponding to the IsProxy property
            /// </summary>
            [Field("IsProxy")]
            public bool IsProxy
            {
                get { return GetField<bool>(nameof(IsProxy)); }

                set { SetField(value, nameof(IsProxy)); }
            }

            /// <summary>
            /// Initializes all fields.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(ServerId), Guid.Empty);

                SetField(nameof(PublicEndPoint), "");

                SetField(nameof(IsProxy), false);
            }
        }
    }
}
