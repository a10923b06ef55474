using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HealthReportResult its callers use.</summary>
    public interface IHealthReportResult : IReportResult
    {
        List<IHealthEntry> HealthEvents { get; }
        IList<IReportInstanceResult> GetResults();
    }
}
