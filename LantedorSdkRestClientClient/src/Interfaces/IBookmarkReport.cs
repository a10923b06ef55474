
/*
 * Extends the camera report, with its area and camera lists, by a settable description filter and
 * an asynchronous query that yields camera event results.
 */
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of BookmarkReport its callers use.</summary>
    public interface IBookmarkReport : ICameraReport
    {
        string DescriptionFilter { get; set; }
        /// <summary>
        /// The cancellation token is nullable and defaults to null, so callers can leave it out.
        /// </summary>
        System.Threading.Tasks.Task<ICameraEventReportResult> QueryAsync(ISecurityCenterClient client, System.Threading.CancellationToken? token = null);
    }
}
