using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IActivityTrailReportResult
    /// </summary>
    public interface IActivityTrailReportResult : IReportResult
    {
        /// <summary>
        /// Gets the activity trails.
        /// </summary>
        List<IActivityTrail> ActivityTrails
        {
            get;
        }
    }
}
