using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Get informations about specific hit.
    /// </summary>
    public class HitByIdReport : BaseReport, IHitByIdReport
    {
        /// <summary>
        /// Read identifier to query, for LPR reports.
        /// </summary>
        public Guid? HitId { get; set; }

        /// <summary>
        /// Specify whether to exclude images from the result.
        /// Possible tokens are: ’None’, ’ContextImagesOnly’, ’TagImagesOnly’, ’AllImages’.
        /// </summary>
        public string RetrieveImagesOptions { get; set; }

        /// <summary>
        /// Source of photos, for LPR reports.
        /// </summary>
        public List<Guid> Sources { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Creates a LPR HitById report.
        /// </summary>
        public HitByIdReport() : base("v2/reports/HitById")
        {
            // A single hit by id is never streamed; the whole response is parsed at once.
            SupportStreamedResponse = false;
        }

        /// <summary>
        /// Executes the request.
        /// </summary>
        /// <returns>Result of the license plate recognition report.</returns>
        public async Task<ILprHitReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            // Shares LprHitReportResult with HitReport, so both reports parse the same row layout.
            return await client.QueryAsync<LprHitReportResult>(this, token);
        }

        /// <summary>
        /// HitId is optional and sent only when set, together with the image option and photo
        /// sources.
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);

            QueryHelper.BuildNullableElem(ref query, "HitId", HitId);

            QueryHelper.BuildElem(ref query, "RetrieveImagesOptions", RetrieveImagesOptions);
            QueryHelper.BuildElemList(ref query, "Sources", Sources);
        }
    }
}
