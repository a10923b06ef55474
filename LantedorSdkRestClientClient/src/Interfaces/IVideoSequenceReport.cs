/*
 * A camera report with a nullable Precision value; QueryAsync runs it on a client and returns a
 * camera sequence result.
 */
using System.Threading.Tasks;
using System.Threading;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of VideoSequenceReport its callers use.</summary>
    public interface IVideoSequenceReport : ICameraReport
    {
        int? Precision { get; set; }
        Task<ICameraSequenceReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null);
    }
}
