/*
 * Adds a description filter, a nullable precision and a list of event types to a camera report,
 * and runs the query through a given client.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraEventReport its callers use.</summary>
    public interface ICameraEventReport : ICameraReport
    {
        string DescriptionFilter { get; set; }
        int? Precision { get; set; }
        /// <summary>
        /// Events has no setter, so callers add to this list rather than replace it.
        /// </summary>
        List<string> Events { get; }
        Task<ICameraEventReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null);
    }
}
