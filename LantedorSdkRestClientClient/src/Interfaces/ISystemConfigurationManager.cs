using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Entity manager for <see cref="ISystemConfigurationEntity"/>.
    /// </summary>
    public interface ISystemConfigurationManager : IEntityManager
    {
        /// <summary>
        /// Used to display an entity or a query
        /// </summary>
        /// <param name="value"></param>
        /// <param name="token"></param>
        /// <returns></returns>
		Task<IRestResponse> DisplayEntityAsync(IDisplayEntity value, CancellationToken? token = null);

        /// <summary>
        /// Create a new incident
        /// </summary>
        /// <param name="value">The incident object</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>Incident Guid</returns>
		Task<Guid> AddIncidentAsync(IIncidentData value, CancellationToken? token = null);

        /// <summary>
        /// Update an incident
        /// </summary>
        /// <param name="value">The incident object</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>Response success or error</returns>
		Task<IRestResponse> SetIncidentAsync(IIncidentData value, CancellationToken? token = null);

        /// <summary>
        /// Delete an incident
        /// </summary>
        /// <param name="guid">The incident guid</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>Response success or error</returns>
		Task<IRestResponse> DeleteIncidentAsync(Guid guid, CancellationToken? token = null);

        /// <summary>
        /// Throw a custom event
        /// </summary>
        /// <param name="id">The id of the custom event.</param>
        /// <param name="message">The message of the custom event.</param>
        /// <param name="entitySourceId">The custom event source</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns></returns>
		Task<IRestResponse> ThrowCustomEventAsync(
            int id, string message, Guid entitySourceId, CancellationToken? token = null);

    }
}
