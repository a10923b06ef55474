using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAlarmReportResult
    /// </summary>
    public interface IAlarmReportResult : IReportResult
    {
        /// <summary>
        /// Gets the alarm instances.
        /// </summary>
        List<IAlarmInstance> AlarmInstances
        {
            // Get-only; the list belongs to the result.
            get;
        }
    }
}
