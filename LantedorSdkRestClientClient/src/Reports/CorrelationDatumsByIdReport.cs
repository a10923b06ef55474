/*
 * Requests correlated datums for a list of datum keys from a fixed report endpoint, with streamed
 * responses enabled. QueryAsync hands the report to the client's generic QueryAsync, typed to the
 * correlated-datum result, and returns that result. BuildQuery appends the key list after the base
 * report's elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CorrelationDatumsByIdReport : CorrelationQueryBaseReport, ICorrelationDatumsByIdReport
    {
        /// <summary>
        /// Begins empty, and callers add keys to this instance because the setter is protected.
        /// </summary>
        public List<IDatumKey> Keys { get; protected set; } = new List<IDatumKey>();

        public CorrelationDatumsByIdReport() : base("v2/reports/CorrelationDatumsById")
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
            base.BuildQuery(ref query); // Build the base report message

            QueryHelper.BuildFieldObjectList(ref query, nameof(Keys), Keys);
        }
    }
}
