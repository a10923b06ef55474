/*
 * Builds camera event queries against the camera events endpoint, layering event, description,
 * value, precision and several ID lists on top of the inherited camera filters. The list
 * properties start empty and only derived classes can replace them, so callers add to them in
 * place. QueryAsync passes the report and optional token to the client and returns the parsed
 * CameraEventReportResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CameraEventReport : CameraReport, ICameraEventReport
    {
        public string DescriptionFilter { get; set; }

        public int? Precision { get; set; }

        public int? ValueFilter { get; set; }

        public List<Guid> Encoders { get; protected set; } = new List<Guid>();

        public List<string> Events { get; protected set; } = new List<string>();

        public List<Guid> MediaTypes { get; protected set; } = new List<Guid>();

        public List<Guid> Origins { get; protected set; } = new List<Guid>();

        public List<int> OriginTypes { get; protected set; } = new List<int>();

        public List<Guid> Usages { get; protected set; } = new List<Guid>();

        public CameraEventReport() : base("v2/reports/CameraEvents")
        {
            // Set here, after the base constructor has run, so assigning EnableStreamedResponse =
            // true on this report does not throw.
            this.SupportStreamedResponse = true;
        }

        public async Task<ICameraEventReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            CameraEventReportResult result = await client.QueryAsync<CameraEventReportResult>(this, token);
            return result;
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            // Inherited parameters go first, which keeps the endpoint path and '?' at the start,
            // before the event-specific keys below.
            base.BuildQuery(ref query);
            QueryHelper.BuildElemList(ref query, nameof(Events), Events);
            QueryHelper.BuildElem(ref query, nameof(DescriptionFilter), DescriptionFilter);
            QueryHelper.BuildNullableElem(ref query, nameof(ValueFilter), ValueFilter);
            QueryHelper.BuildNullableElem(ref query, nameof(Precision), Precision);
            QueryHelper.BuildElemList(ref query, nameof(Encoders), Encoders);
            QueryHelper.BuildElemList(ref query, nameof(Usages), Usages);
            QueryHelper.BuildElemList(ref query, nameof(Origins), Origins);
            QueryHelper.BuildElemList(ref query, nameof(MediaTypes), MediaTypes);
            QueryHelper.BuildElemList(ref query, nameof(OriginTypes), OriginTypes);
        }
    }
}
