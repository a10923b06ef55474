namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Lantedor.Mobile.Interfaces.Data;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when an incident's location has been changed.
    /// </summary>
    internal class LocationChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocationChangedEvent"/> class.
        /// </summary>
        /// <param name="type">
        /// The type of event being triggered.
        /// </param>
        /// <param name="incidentId">
        /// The incidentId of the incident that triggered the event.
        /// </param>
        /// <param name="processTimeUtc">
        /// The Utc time at which the event was triggered.
        /// </param>
        /// <param name="instigatorId">
        /// The Id of the user that triggered the event.
        /// </param>
        /// <param name="location">
        /// The incident's new location.
        /// </param>
        [JsonConstructor]
        internal LocationChangedEvent(IncidentEventType type, Guid incidentId, DateTime processTimeUtc, Guid instigatorId, IncidentLocation location)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Holds the complete new location, which replaces the old one; removing a location
            // comes as a LocationClearedEvent instead.
            Location = location;
        }

        /// <summary>
        /// Gets the incident's new location.
        /// </summary>
        internal IncidentLocation Location { get; }
    }
}
