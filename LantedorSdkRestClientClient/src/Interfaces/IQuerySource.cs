using System;
using System.Threading;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represents an interface for query sources.
    /// </summary>
    public interface IQuerySource : ISecurityCenterService
    {
        /// <summary>
        /// Executes an asynchronous query on a query source.
        /// </summary>
        /// <typeparam name="T">The type of the result</typeparam>
        /// <param name="query">The query to execute</param>
        /// <param name="token">Cancellation token (Optional).</param>
        /// <returns>The data result</returns>
        Task<T> QueryAsync<T>(BaseReport query, CancellationToken? token = null) where T : ReportResult, new();

        /// <summary>
        /// Executes an asynchronous query on a query source.
        /// </summary>
        /// <typeparam name="T">The type of the result</typeparam>
        /// <param name="query">The query to execute</param>
        /// <param name="modifyRequest">Delegate used to modify the request before send. (Optional)</param>
        /// <param name="token">Cancellation token (Optional).</param>
        /// <returns>The data result</returns>
        Task<T> QueryAsync<T>(BaseReport query, Action<System.Net.HttpWebRequest> modifyRequest,CancellationToken? token = null) where T : ReportResult, new();

        /// <summary>
        /// Event triggered when a query is received.
        /// </summary>
        event EventHandler<QueryReceivedArgs> QueryReceived;
    }
}
