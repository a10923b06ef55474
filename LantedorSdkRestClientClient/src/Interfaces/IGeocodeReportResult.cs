using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of GeocodeReportResult its callers use.</summary>
    public interface IGeocodeReportResult : IReportResult
    {
        IList<IReportInstanceResult> GetResults();
    }
}
