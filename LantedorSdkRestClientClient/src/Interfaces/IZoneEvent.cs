namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;

    /// <summary>
    /// Defines an object representing a zone event.
    /// </summary>
    public interface IZoneEvent : IReportInstanceResult
    {
        /// <summary>
        /// Gets the identifier of the event.
        /// </summary>
        int EventId { get; set; }

        /// <summary>
        /// Gets the UTC timestamp of the event.
        /// </summary>
        DateTime TimestampUtc { get; set; }

        /// <summary>
        /// Gets the Local timestamp of the event.
        /// </summary>
        DateTime TimestampLocal { get; set; }

        /// <summary>
        /// Gets the time zone ID used when querying event.
        /// </summary>
        string TimeZoneId { get; set; }

        /// <summary>
        /// Gets the event type (custom or otherwise).
        /// </summary>
        string EventType { get; set; }

        /// <summary>
        /// Gets the event type identifier. Only relevant for a custom event type.
        /// </summary>
        int CustomEventId { get; set; }

        /// <summary>
        /// Gets the unit identifier of the zone.
        /// </summary>
        Guid ZoneId { get; set; }

        /// <summary>
        /// Gets the number of minutes the zone has not been communicating with the server.
        /// </summary>
        byte OfflinePeriod { get; set; }
    }
}
