/*
 * Describes a server entity for the REST client: properties each tagged with a Field attribute of
 * the same name, plus asynchronous queries for the server's directories, drives, files, agents,
 * network interfaces and roles. Most properties have only a getter, so callers can read them but
 * not assign them through this interface. DefaultDatabaseServer, DescriptiveOSVersion, OSVersion,
 * PrivatePort and RootWebApplicationPath are the settable ones. The private address and port
 * properties, the web ports and the certificate properties also carry a FieldValidFlags value.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IServerEntity : ILocatableEntity
    {
        #region Properties

        [Field("DefaultDatabaseServer")]
        string DefaultDatabaseServer { get; set; }

        [Field("DescriptiveOSVersion")]
        string DescriptiveOSVersion { get; set; }

        [Field("DescriptiveProductVersion")]
        string DescriptiveProductVersion { get; }

        [Field("ExactVersion")]
        string ExactVersion { get; }

        [Field("FullyQualifiedName")]
        string FullyQualifiedName { get; }

        [Field("IsInBackwardCompatibilityMode")]
        bool IsInBackwardCompatibilityMode { get; }

        [Field("IsMainServer")]
        bool IsMainServer { get; }

        [Field("IsProxy")]
        bool IsProxy { get; }

        [Field("MajorVersion")]
        string MajorVersion { get; }

        [Field("Network")]
        Guid Network { get; }

        [Field("OSVersion")]
        string OSVersion { get; set; }

        /// <summary>
        /// PrivateAddress is a single string and PrivateAddresses is a list; both carry the same
        /// FieldValidFlags value.
        /// </summary>
        [Field("PrivateAddress")]
        [FieldValidFlags(0x00000002)]
        string PrivateAddress { get; }

        [Field("PrivateAddresses")]
        [FieldValidFlags(0x00000002)]
        IList<string> PrivateAddresses { get; }

        /// <summary>
        /// Unlike PrivatePort and the two web ports, PrivateLegacyPort has no FieldValidFlags
        /// attribute.
        /// </summary>
        [Field("PrivateLegacyPort")]
        int PrivateLegacyPort { get; }

        [Field("PrivatePort")]
        [FieldValidFlags(0x00000002)]
        int PrivatePort { get; set; }

        [Field("PublicAddress")]
        string PublicAddress { get; }

        [Field("RestBaseEndpoint")]
        string RestBaseEndpoint { get; }

        [Field("RootWebApplicationPath")]
        string RootWebApplicationPath { get; set; }

        [Field("SecureWebPort")]
        [FieldValidFlags(0x00000002)]
        int SecureWebPort { get; }

        [Field("ServerCertificate")]
        [FieldValidFlags(0x00000002)]
        Guid ServerCertificate { get; }

        [Field("ServerCertificateThumbprint")]
        [FieldValidFlags(0x00000002)]
        string ServerCertificateThumbprint { get; }

        [Field("ServerType")]
        string ServerType { get; }

        [Field("WebPort")]
        [FieldValidFlags(0x00000002)]
        int WebPort { get; }
        
        #endregion

        #region Methods
        /// <summary>
        /// GetDirectoriesAsync and GetFilesAsync take a string argument and return plain string
        /// lists, as GetDrivesAsync does, rather than observable collections.
        /// </summary>
        Task<List<string>> GetDirectoriesAsync(string value);

        Task<List<string>> GetDrivesAsync();

        Task<List<string>> GetFilesAsync(string value);

        /// <summary>
        /// The query filter is optional and defaults to null, as in GetRolesAsync.
        /// </summary>
        Task<ObservableCollection<IEntity>> GetAgentsAsync(IQueryFilter query = null);

        Task<ObservableCollection<INetworkInterface>> GetNetworkInterfacesAsync();

        Task<ObservableCollection<IRestRoleConfig>> GetRestRoleAvailableAsync();

        Task<ObservableCollection<IEntity>> GetRolesAsync(IQueryFilter query = null);

        #endregion
    }
}
