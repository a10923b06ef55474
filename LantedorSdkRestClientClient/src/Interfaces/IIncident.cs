/*
 * One incident row of a report result: its Guid, texts, alarm instance number, event type,
 * timestamp, and a latitude and longitude as doubles, all settable.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of Incident its callers use.</summary>
    public interface IIncident : IReportInstanceResult
    {
        Guid Guid { get; set; }
        string Data { get; set; }
        string Note { get; set; }
        int AlarmInstance { get; set; }
        string EventType { get; set; }
        DateTime IncidentTimestamp { get; set; }
        string Category { get; set; }
        string AttachedData { get; set; }
        string Title { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
    }
}
