/*
 * Runs a correlation report through the given client and returns its list data source result; the
 * cancellation token defaults to null.
 */
using System.Threading.Tasks;
using System.Threading;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CorrelationListDataSourceReport its callers use.</summary>
    public interface ICorrelationListDataSourceReport : ICorrelationQueryBaseReport
    {
        Task<ICorrelationListDataSourceReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ));
    }
}
