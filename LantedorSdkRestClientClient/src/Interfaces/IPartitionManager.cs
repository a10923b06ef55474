using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Supported by: Authentication, BadgeDesigner, CarRecognition, Directory, LoginProvider, LPRGateway, PACSRole, Sipelia, SourceConfiguration
    /// </summary>
    public interface IPartitionManager : IEntityManager
    {
        /// <summary>
        /// Gets the list of privileged partitions the current logged on user.
        /// </summary>
        /// <param name="privilege">Guid of the privilege</param>
        /// <param name="token">Optional cancellation token</param>
        /// <returns>The list of <see cref="System.Guid"/> of the partitions.</returns>
        Task<List<IEntity>> GetGrantedPrivilegedPartitionsAsync(Guid privilege, CancellationToken? token = default);
    }
}
