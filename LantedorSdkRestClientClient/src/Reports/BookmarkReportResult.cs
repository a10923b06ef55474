/*
 * Bookmark result type that adds nothing to camera event results; both constructors defer to the
 * base.
 */
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class BookmarkReportResult : CameraEventReportResult
    {
        public BookmarkReportResult()
        {
        }

        public BookmarkReportResult(JObject obj) : base(obj)
        {
        }
    }
}
