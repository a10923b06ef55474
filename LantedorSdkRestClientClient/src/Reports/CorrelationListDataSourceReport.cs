/*
 * Requests the list of correlation data sources. It adds no parameters of its own, so BuildQuery
 * only forwards to the base query, and QueryAsync returns the parsed
 * CorrelationListDataSourceReportResult.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CorrelationListDataSourceReport : CorrelationQueryBaseReport, ICorrelationListDataSourceReport
    {
        public CorrelationListDataSourceReport() : base("v2/reports/CorrelationListDataSources")
        {
            SupportStreamedResponse = true;
        }

        /// <summary>
        /// The token defaults to null and is passed to the client unchanged.
        /// </summary>
        public async Task<ICorrelationListDataSourceReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ))
        {
            CorrelationListDataSourceReportResult result = await client.QueryAsync<CorrelationListDataSourceReportResult>(this, token);
            return result;
        }
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
        }
    }
}
