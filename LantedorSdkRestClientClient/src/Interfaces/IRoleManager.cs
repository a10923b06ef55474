namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Role manager.
    /// </summary>
    public interface IRoleManager : IEntityManager
    {
        /// <summary>
        /// Run a request through a specific Role.
        /// </summary>
        /// <param name="value">The request settings.</param>
        /// <param name="token">Optional cancellation token.</param>
        /// <returns>A task of IRestResponse.</returns>
        Task<IRestResponse> ExecuteApiRequestAsync(IExecuteRequest value, CancellationToken? token = default(CancellationToken?));
    }
}
