using Lantedor.Sdk.Rest.Client.Attributes;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IActiveDirectoryRoleEntity
    /// </summary>
    public interface IActiveDirectoryRoleEntity : IRoleEntity, IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets the connection status.
        /// </summary>
        [Field("ConnectionStatus")]
        string ConnectionStatus
        {
            // ConnectionStatus and Status are get-only and cannot be written through this
            // interface.
            get;
        }

        /// <summary>
        /// Gets or sets the dc.
        /// </summary>
        [Field("DC")]
        string DC
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default badge template.
        /// </summary>
        [Field("DefaultBadgeTemplate")]
        Guid DefaultBadgeTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default card format.
        /// </summary>
        [Field("DefaultCardFormat")]
        Guid DefaultCardFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        [Field("Domain")]
        string Domain
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the external address.
        /// </summary>
        [Field("ExternalAddress")]
        string ExternalAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum size of the picture.
        /// </summary>
        [Field("MaxPictureSize")]
        int MaxPictureSize
        {
            // MaxPictureSize and MaxPictureSizeLimit are separate ints; nothing here enforces that
            // the size stays within the limit.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum size of the picture limit.
        /// </summary>
        [Field("MaxPictureSizeLimit")]
        int MaxPictureSizeLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the net bios.
        /// </summary>
        [Field("NetBiosName")]
        string NetBiosName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the partition unique identifier.
        /// </summary>
        [Field("PartitionGuid")]
        Guid PartitionGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [Field("Password")]
        string Password
        {
            // Password is exposed with both a getter and a setter, like the other string fields.
            get;
            set;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [Field("Status")]
        string Status
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [upload pictures to active directory].
        /// </summary>
        [Field("UploadPicturesToActiveDirectory")]
        bool UploadPicturesToActiveDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use application credentials].
        /// </summary>
        [Field("UseApplicationCredentials")]
        bool UseApplicationCredentials
        {
            // The UseApplicationCredentials, UseDC, UseGlobalCatalog and UseSSLConnection flags
            // are independent bools; no combination rule is enforced here.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use dc].
        /// </summary>
        [Field("UseDC")]
        bool UseDC
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use global catalog].
        /// </summary>
        [Field("UseGlobalCatalog")]
        bool UseGlobalCatalog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        [Field("Username")]
        string Username
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use SSL connection].
        /// </summary>
        [Field("UseSSLConnection")]
        bool UseSSLConnection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the imported groups asynchronous.
        /// </summary>
        /// <returns>Task&lt;ObservableCollection&lt;IImportedGroup&gt;&gt;</returns>
        Task<ObservableCollection<IImportedGroup>> GetImportedGroupsAsync();

        /// <summary>
        /// Triggers the synchronization asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> TriggerSynchronizationAsync(CancellationToken? token = null);
    }
}
