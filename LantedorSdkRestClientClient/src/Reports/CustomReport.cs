/*
 * Requests a custom report by id, with optional filter data and a list of entity Guids, and
 * returns its rows as a CustomReportResult.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using System.Collections.Generic;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CustomReport : BaseReport, ICustomReport
    {
        public List<Guid> Entities { get; protected set; } = new List<Guid>();
        /// <summary>
        /// Nullable, so an unset id is a distinct value from Guid.Empty when the query is built.
        /// </summary>
        public Guid? CustomReportId { get; set; }
        public string FilterData { get; set; }
        public CustomReport() : base("v2/reports/CustomReport")
        {
            SupportStreamedResponse = true;
        }
        public async Task<ICustomReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ))
        {
            CustomReportResult result = await client.QueryAsync<CustomReportResult>(this, token);
            return result;
        }
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildNullableElem<Guid>(ref query, nameof(CustomReportId), CustomReportId);
            // FilterData is handed to the helper exactly as the caller set it; nothing here
            // validates or reshapes it.
            QueryHelper.BuildElem(ref query, nameof(FilterData), FilterData);
            QueryHelper.BuildElemList<Guid>(ref query, nameof(Entities), Entities);
        }
    }
}
