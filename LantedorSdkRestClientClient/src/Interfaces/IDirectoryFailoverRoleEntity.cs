/*
 * A directory failover role entity with a field-mapped switch that forces the directory onto the
 * master, and async calls for its servers and a validation key.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDirectoryFailoverRoleEntity : IRoleEntity
    {
        #region Properties
        [Field("ForceDirectoryOnMaster")]
        bool ForceDirectoryOnMaster { get; set; }
        #endregion

        #region Methods
        Task<ObservableCollection<IDirectoryFailoverRoleServer>> GetServersAsync();
        /// <summary>
        /// Takes the Guids of the servers and an optional cancellation token.
        /// </summary>
        Task<string> GetValidationKeyAsync(IList<System.Guid> servers, CancellationToken? token = null);
        #endregion
    }
}
