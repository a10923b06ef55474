using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraSequenceReportResult its callers use.</summary>
    public interface ICameraSequenceReportResult : IReportResult
    {
        List<ICameraSequence> Sequences { get; }
        IList<IReportInstanceResult> GetResults();
    }
}
