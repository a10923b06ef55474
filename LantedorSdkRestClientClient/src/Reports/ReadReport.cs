/*
 * Describes a filtered LPR reads report. Callers fill the list and flag properties, and QueryAsync
 * sends the report through the client as an IQuerySource. BuildQuery writes each filter into the
 * query after the parameters added by BaseReport. Results come back as LprReadReportResult, the
 * same result type ReadByIdReport uses.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class ReadReport : BaseReport, IReadReport
    {
        /// <summary>
        /// The lists have protected setters and start empty, so callers add to the existing
        /// instance instead of assigning a new one.
        /// </summary>
        public List<Guid> Rules { get; protected set; } = new List<Guid>();
        public bool? OrderResultByTimestampAscending { get; set; }
        public bool? IsHit { get; set; }
        public bool? IsProtected { get; set; }
        public List<string> Plates { get; protected set; } = new List<string>();
        public List<Guid> ReadIds { get; protected set; } = new List<Guid>();
        public bool? PartialMatchPlates { get; set; }
        public string RetrieveImagesOptions { get; set; }
        public List<Guid> Units { get; protected set; } = new List<Guid>();
        public List<Guid> Sources { get; protected set; } = new List<Guid>();
        public List<Guid> Users { get; protected set; } = new List<Guid>();
        public List<Guid> Usergroups { get; protected set; } = new List<Guid>();


        public ReadReport() : base("v2/reports/Reads")
        {
            // This report is marked as supporting streamed responses, whereas ReadByIdReport is
            // not.
            this.SupportStreamedResponse = true;
        }

        /// <summary>
        /// The cast to IQuerySource throws InvalidCastException when the client does not implement
        /// it.
        /// </summary>
        public async Task<ILprReadReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            return await ((IQuerySource)client).QueryAsync<LprReadReportResult>(this, token);
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            // Base parameters go first. The filters then follow in this method's order, which
            // differs from the property declaration order: PartialMatchPlates comes before Plates,
            // and ReadIds comes after Sources.
            base.BuildQuery(ref query);
            QueryHelper.BuildElemList(ref query, $"Rules", Rules);
            QueryHelper.BuildNullableElem(ref query, $"OrderResultByTimestampAscending", OrderResultByTimestampAscending);
            QueryHelper.BuildNullableElem(ref query, $"IsHit", IsHit);
            QueryHelper.BuildNullableElem(ref query, $"IsProtected", IsProtected);
            QueryHelper.BuildNullableElem(ref query, $"PartialMatchPlates", PartialMatchPlates);
            QueryHelper.BuildElemList(ref query, $"Plates", Plates);
            QueryHelper.BuildElem(ref query, $"RetrieveImagesOptions", RetrieveImagesOptions);
            QueryHelper.BuildElemList(ref query, $"Units", Units);
            QueryHelper.BuildElemList(ref query, $"Sources", Sources);
            QueryHelper.BuildElemList(ref query, $"ReadIds", ReadIds);
            QueryHelper.BuildElemList(ref query, $"Users", Users);
            QueryHelper.BuildElemList(ref query, $"Usergroups", Usergroups);
        }
    }
}
