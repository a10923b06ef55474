namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when a description of an incident has been changed.
    /// </summary>
    public class DescriptionChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionChangedEvent"/> class.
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
        /// <param name="description">
        /// The description of an incident that has been changed.
        /// </param>
        [JsonConstructor]
        public DescriptionChangedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            string description)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Holds the complete new description, which replaces the old one; it may be null or
            // empty if the JSON gives none.
            Description = description;
        }

        /// <summary>
        /// Gets the changed description of the incident.
        /// </summary>
        public string Description { get; }
    }
}
