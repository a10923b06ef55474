/*
 * Builds a query for correlated data. It adds data-type filters, a per-type result cap and an
 * optional default-search flag to the parameters of its CorrelationDataSourceReport base, and
 * returns a CorrelatedDatumReportResult.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CorrelationReport : CorrelationDataSourceReport, ICorrelationReport
    {
        public List<Guid> DataTypes { get; protected set; } = new List<Guid>();
        public bool? DefaultSearch { get; set; }
        /// <summary>
        /// Keys are data-type Guids and values are the per-type caps, for example one type mapped
        /// to 50. It starts empty.
        /// </summary>
        public Dictionary<Guid, int> MaxResultsPerDataType { get; protected set; } = new Dictionary<Guid, int>();
        public CorrelationReport() : base("v2/reports/Correlation")
        {
            SupportStreamedResponse = true;
        }
        public async Task<ICorrelatedDatumReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ))
        {
            CorrelatedDatumReportResult result = await client.QueryAsync<CorrelatedDatumReportResult>(this, token);
            return result;
        }
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildElemDictionary<Guid, int>(ref query, nameof(MaxResultsPerDataType), MaxResultsPerDataType);
            QueryHelper.BuildElemList<Guid>(ref query, nameof(DataTypes), DataTypes);
            // DefaultSearch stays null unless set, and the helper receives the nullable value
            // itself.
            QueryHelper.BuildNullableElem<bool>(ref query, nameof(DefaultSearch), DefaultSearch);
        }
    }
}
