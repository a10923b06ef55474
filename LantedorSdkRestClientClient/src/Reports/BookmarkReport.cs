/*
 * Queries the bookmarks endpoint with the camera report filters plus a description filter.
 * Streaming is allowed, and QueryAsync hands the report and token to the client, which parses the
 * reply as a CameraEventReportResult.
 */
using System.Text;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class BookmarkReport : CameraReport, IBookmarkReport
    {
        public string DescriptionFilter { get; set; }

        public BookmarkReport() : base("v2/reports/Bookmarks")
        {
            this.SupportStreamedResponse = true;
        }

        public async System.Threading.Tasks.Task<ICameraEventReportResult> QueryAsync(ISecurityCenterClient client,
            System.Threading.CancellationToken? token = null)
        {
            CameraEventReportResult result = await client.QueryAsync<CameraEventReportResult>(this, token);
            return result;
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            // Added last, after all inherited parameters.
            QueryHelper.BuildElem(ref query, nameof(DescriptionFilter), DescriptionFilter);
        }
    }
}
