/*
 * Runs a default-text correlation search against a fixed report endpoint, with streamed responses
 * enabled. It adds a list of data types and a cap on results for each data type. QueryAsync passes
 * the report to the client's generic query, typed to the correlated-datum result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CorrelationDefaultTextReport : CorrelationDataSourceDefaultTextReport, ICorrelationDefaultTextReport
    {
        public List<Guid> DataTypes { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Maps a data type identifier to the largest number of results wanted for that type, and
        /// starts empty.
        /// </summary>
        public Dictionary<Guid, int> MaxResultsPerDataType { get; protected set; } = new Dictionary<Guid, int>();

        public CorrelationDefaultTextReport() : base("v2/reports/CorrelationDefaultText")
        {
            SupportStreamedResponse = true;
        }

        public async Task<ICorrelatedDatumReportResult> QueryAsync(ISecurityCenterClient client, System.Threading.CancellationToken? token = default)
        {
            var result = await client.QueryAsync<CorrelatedDatumReportResult>(this, token);

            return result;
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            // Chains through the default-text base, which writes the shared correlation elements,
            // before the cap dictionary and then the type list are appended.
            base.BuildQuery(ref query);

            QueryHelper.BuildElemDictionary(ref query, nameof(MaxResultsPerDataType), MaxResultsPerDataType);
            QueryHelper.BuildElemList(ref query, nameof(DataTypes), DataTypes);
        }
    }

}
