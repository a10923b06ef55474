/*
 * Holds one row of a health report: the source entity id, a description, the machine name, a
 * timestamp with its time zone, and whether the entry is active.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HealthEntry its callers use.</summary>
    public interface IHealthEntry : IReportInstanceResult
    {
        Guid SourceEntityGuid { get; set; }
        string EventDescription { get; set; }
        string MachineName { get; set; }
        DateTime Timestamp { get; set; }
        bool IsActive { get; set; }
        string TimeZone { get; set; }
    }
}
