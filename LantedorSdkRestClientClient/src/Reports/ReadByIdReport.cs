/*
 * Describes a report request that looks up a single LPR read by its id, returning it as an LPR
 * read result. The caller sets the filter properties, and QueryAsync hands this object to the
 * client's IQuerySource.QueryAsync. BuildQuery appends the filters after the base parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class ReadByIdReport : BaseReport, IReadByIdReport
    {
        public Guid? ReadId { get; set; }
        public List<Guid> Sources { get; protected set; } = new List<Guid>();
        public TimeSpan? ReadRetention { get; set; }
        public string RetrieveImagesOptions { get; set; }

        public ReadByIdReport() : base("v2/reports/ReadById")
        {
            // Unlike ReadReport, this report turns streamed responses off.
            this.SupportStreamedResponse = false;
        }

        /// <summary>
        /// Throws InvalidCastException if the client does not also implement IQuerySource.
        /// </summary>
        public async Task<ILprReadReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            return await ((IQuerySource)client).QueryAsync<LprReadReportResult>(this, token);
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildNullableElem(ref query, $"ReadId", ReadId);
            QueryHelper.BuildNullableElem(ref query, $"ReadRetention", ReadRetention);
            QueryHelper.BuildElem(ref query, $"RetrieveImagesOptions", RetrieveImagesOptions);
            QueryHelper.BuildElemList(ref query, $"Sources", Sources);
        }
    }
}
