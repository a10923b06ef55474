using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraEventReportResult its callers use.</summary>
    public interface ICameraEventReportResult : IReportResult
    {
        List<ICameraEventResult> Events { get; }
        IList<IReportInstanceResult> GetResults();
    }
}
