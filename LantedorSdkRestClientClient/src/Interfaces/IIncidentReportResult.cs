using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of IncidentReportResult its callers use.</summary>
    public interface IIncidentReportResult : IReportResult
    {
        List<IIncident> Incidents { get; }
        IList<IReportInstanceResult> GetResults();
    }
}
