using Lantedor.Sdk.Rest.Client.Connection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Server entity representation.
    /// </summary>
    [EntityType("Servers", typeof(IServerEntity), typeof(ServerEntity))]
    public class ServerEntity : LocatableEntity, IServerEntity
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerEntity"/> class.
        /// </summary>
        public ServerEntity() : base("Servers") { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerEntity"/> class.
        /// </summary>
        /// <param name="source">Source entity from which to derive the new entity.</param>
        public ServerEntity(IEntity source) : base(source) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the default database server.
        /// </summary>
        [Field("DefaultDatabaseServer")]
        public string DefaultDatabaseServer
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the descriptive operating system version.
        /// </summary>
        [Field("DescriptiveOSVersion")]
        public string DescriptiveOSVersion
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets the descriptive product version.
        /// </summary>
        [Field("DescriptiveProductVersion")]
        public string DescriptiveProductVersion
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the exact version.
        /// </summary>
        [Field("ExactVersion")]
        public string ExactVersion
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the fully qualified name.
        /// </summary>
        [Field("FullyQualifiedName")]
        public string FullyQualifiedName
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets a Boolean indicating if the server is in backward compatibility mode.
        /// </summary>
        [Field("IsInBackwardCompatibilityMode")]
        public bool IsInBackwardCompatibilityMode
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Gets a Boolean indicating if this server is the main server.
        /// </summary>
        [Field("IsMainServer")]
        public bool IsMainServer
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Gets a Boolean indicating if this server is a proxy.
        /// </summary>
        [Field("IsProxy")]
        public bool IsProxy
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Gets the major version.
        /// </summary>
        [Field("MajorVersion")]
        public string MajorVersion
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the network GUID.
        /// </summary>
        [Field("Network")]
        public Guid Network
        {
            get { return GetField<Guid>(); }
        }

        /// <summary>
        /// Gets or sets the operating system version.
        /// </summary>
        [Field("OSVersion")]
        public string OSVersion
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets the private address.
        /// </summary>
        [Field("PrivateAddress")]
        [FieldValidFlags(2u)]
        public string PrivateAddress
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the private addresses.
        /// </summary>
        [Field("PrivateAddresses")]
        [FieldValidFlags(2u)]
        public IList<string> PrivateAddresses
        {
            // The addresses come back as an array field, separate from the single PrivateAddress
            // field above, and the two are read independently.
            get { return GetFieldArray<string>(); }
        }

        /// <summary>
        /// Gets the private legacy port.
        /// </summary>
        [Field("PrivateLegacyPort")]
        public int PrivateLegacyPort
        {
            get { return GetField<int>(); }
        }

        /// <summary>
        /// Gets or sets the private port.
        /// </summary>
        [Field("PrivatePort")]
        [FieldValidFlags(2u)]
        public int PrivatePort
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets the public address.
        /// </summary>
        [Field("PublicAddress")]
        public string PublicAddress
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the base endpoint of the rest service.
        /// </summary>
        [Field("RestBaseEndpoint")]
        public string RestBaseEndpoint
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets or sets the root web application path.
        /// </summary>
        [Field("RootWebApplicationPath")]
        public string RootWebApplicationPath
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets the secure web port.
        /// </summary>
        [Field("SecureWebPort")]
        [FieldValidFlags(2u)]
        public int SecureWebPort
        {
            get { return GetField<int>(); }
        }

        /// <summary>
        /// Gets the server certificate GUID.
        /// </summary>
        [Field("ServerCertificate")]
        [FieldValidFlags(2u)]
        public Guid ServerCertificate
        {
            get { return GetField<Guid>(); }
        }

        /// <summary>
        /// Gets the server certificate thumbprint.
        /// </summary>
        [Field("ServerCertificateThumbprint")]
        [FieldValidFlags(2u)]
        public string ServerCertificateThumbprint
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the server type.
        /// </summary>
        [Field("ServerType")]
        public string ServerType
        {
            get { return GetField(); }
        }

        /// <summary>
        /// Gets the web port.
        /// </summary>
        [Field("WebPort")]
        [FieldValidFlags(2u)]
        public int WebPort
        {
            get { return GetField<int>(); }
        }

        #endregion

        #region Get Lists

        /// <summary>
        /// Retrieves the Relation `Agents` that are subordinate to this entity if it is a network base.
        /// </summary>
        /// <param name="query">Optional query filter or null to get all</param>
        /// <returns>List of subordinate entities on this network base.</returns>
        public Task<ObservableCollection<IEntity>> GetAgentsAsync(IQueryFilter query = null)
        {
            // Agents and Roles are linked by GUID under Id. A null query returns the whole
            // relation.
            return GetGuidRelationAsync("Agents", nameof(IEntity.Id), true, query);
        }

        /// <summary>
        /// List directories in the given server folder
        /// </summary>
        /// <param name="value">The relative or drive GUID from which to enumerate the children.</param>
        public Task<List<string>> GetDirectoriesAsync(string value)
        {
            // The value is encoded before it is put into the query string, as in
            // ServerAdmin.GetFilesAsync. Per its parameter
            // description, the value is a relative path or a drive GUID.
            return ExecuteRequestTransactionAsync<List<string>>($"Directories?Parent={Uri.EscapeDataString(value ?? string.Empty)}", "GET", null, ReadDirectoriesResponse);
        }

        /// <summary>
        /// List drives available on the current server.
        /// </summary>
        public Task<List<string>> GetDrivesAsync()
        {
            // Drives are usually the first step of a browse, and their entries can then be passed
            // to GetDirectoriesAsync and GetFilesAsync.
            return ExecuteRequestTransactionAsync<List<string>>("Drives", "GET", null, ReadDrivesResponse);
        }

        /// <summary>
        /// Lists files in the given server folder.
        /// </summary>
        public Task<List<string>> GetFilesAsync(string value)
        {
            // As in GetDirectoriesAsync, the parent value is encoded before it goes into the
            // query string.
            return ExecuteRequestTransactionAsync<List<string>>($"Files?Parent={Uri.EscapeDataString(value ?? string.Empty)}", "GET", null, ReadFilesResponse);
        }

        /// <summary>
        /// Gets the available network interfaces.
        /// </summary>
        public Task<ObservableCollection<INetworkInterface>> GetNetworkInterfacesAsync()
        {
            // Interfaces are keyed by MacAddress; the two flags are the reverse of the certificate
            // call in ServerAdmin, which passes false, true.
            return GetFieldObjectRelationAsync<NetworkInterface, INetworkInterface>("NetworkInterfaces",nameof(INetworkInterface.MacAddress), true, false);
        }

        /// <summary>
        /// Gets the available rest service configurations.
        /// </summary>
        public Task<ObservableCollection<IRestRoleConfig>> GetRestRoleAvailableAsync()
        {
            // Role configurations are keyed by the literal "Id", but RestRoleConfig has no Id
            // property, so that key is only a name passed to the relation call.
            return GetFieldObjectRelationAsync<RestRoleConfig, IRestRoleConfig>("RestRoleAvailable", "Id", true, false);
        }

        /// <summary>
        /// Retrieves the Relation `Roles` that are subordinate to this entity if it is a network base.
        /// </summary>
        /// <param name="query">Optional query filter or null to get all</param>
        /// <returns>List of subordinate entities on this network base.</returns>
        public Task<ObservableCollection<IEntity>> GetRolesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Roles", nameof(IEntity.Id), true,query);
        }

        /// <summary>
        /// Only 200 OK is accepted. Any other status throws RestResponseException built from just
        /// the status code, so the response body is not kept in the exception; the drives and files
        /// readers below behave the same way.
        /// </summary>
        internal static Task<List<string>> ReadDirectoriesResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body must convert to a list of strings; an empty JSON array gives an empty
                // list, not null.
                return Task.FromResult(response.Get<List<string>>());
            }
            throw new RestResponseException(new RestResponse(response.StatusCode, false, null), null);
        }

        internal static Task<List<string>> ReadDrivesResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return Task.FromResult(response.Get<List<string>>());
            }
            throw new RestResponseException(new RestResponse(response.StatusCode, false, null), null);
        }

        internal static Task<List<string>> ReadFilesResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return Task.FromResult(response.Get<List<string>>());
            }
            throw new RestResponseException(new RestResponse(response.StatusCode, false, null), null);
        }

        #endregion

        #region Server Configurations

        /// <summary>
        /// Rest role configuration.
        /// </summary>
        public class RestRoleConfig : FieldObject, IRestRoleConfig
        {
            /// <summary>
            ///     Gets or sets the GUID identifying this role.
            /// </summary>
            [Field("PluginType")]
            public Guid PluginType
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Gets the name of this role.
            /// </summary>
            [Field("Name")]
            public string Name
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Gets the description of this role.
            /// </summary>
            [Field("Description")]
            public string Description
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Gets a Boolean value telling if this particular role supports 64 bits.
            /// </summary>
            [Field("Supports64Bits")]
            public bool Supports64Bits
            {
                get { return GetField<bool>(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Gets the service domain of this role.
            /// </summary>
            [Field("ServiceDomain")]
            public string ServiceDomain
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Gets the location of this module in the system.
            /// </summary>
            [Field("PluginAssemblyLocation")]
            public string PluginAssemblyLocation
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Gets the full name of this module's type.
            /// </summary>
            [Field("PluginTypeFullName")]
            public string PluginTypeFullName
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            ///     Initialize all fields to their default value.
            /// </summary>
            public override void InitializeAllFields()
            {
               // Defaults are an empty GUID, empty strings and false, so a new role config never
               // holds null strings. Keys come from nameof and must match the [Field] names, which
               // they do only because each property has the same name as its attribute.
               SetField(nameof(PluginType), Guid.Empty);
               SetField(nameof(Name), "");
               SetField(nameof(Description), "");
               SetField(nameof(Supports64Bits), false);
               SetField(nameof(ServiceDomain), "");
               SetField(nameof(PluginAssemblyLocation), "");
               SetField(nameof(PluginTypeFullName), "");
            }
        }

        #endregion

        #region Network Interfaces

        /// <summary>
        /// Network interface configuration.
        /// </summary>
        public class NetworkInterface : FieldObject,INetworkInterface
        {
            /// <summary>
            /// Gets the network interface's MAC address.
            /// </summary>
            [Field("MacAddress")]
            public string MacAddress
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets the network interface's description.
            /// </summary>
            [Field("Name")]
            public string Name
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets the network interface's hardware interface name.
            /// </summary>
            [Field("PhysicalAddress")]
            public string PhysicalAddress
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// IP version 4 address.
            /// </summary>
            [Field("IPv4")]
            public string IPv4
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// IP version 6 address.
            /// </summary>
            [Field("IPv6")]
            public string IPv6
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields to their default value.
            /// </summary>
            public override void InitializeAllFields()
            {
                // Every field starts as an empty string, so a new interface has no null addresses.
                // The nameof keys match the [Field] names only while each property keeps the same
                // name as its attribute.
                SetField(nameof(MacAddress),"");
                SetField(nameof(Name),"");
                SetField(nameof(PhysicalAddress),"");
                SetField(nameof(IPv4),"");
                SetField(nameof(IPv6), "");
            }
        }

        #endregion
    }
}
