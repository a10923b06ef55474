namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines an zone activity-based report result.
    /// </summary>
    public interface IZoneActivitiesReportResult : IReportResult
    {
        /// <summary>
        /// Gets the list of events that occurred in the zone over a specific period.
        /// </summary>
        List<IZoneEvent> Events { get; }
    }
}
