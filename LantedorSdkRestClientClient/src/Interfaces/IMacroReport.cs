using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of MacroReport its callers use.</summary>
    public interface IMacroReport : IBaseReport
    {
        Task<IMacroReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null);
    }
}
