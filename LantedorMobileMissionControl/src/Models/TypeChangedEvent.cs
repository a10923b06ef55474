namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when an incident's incidentType has been changed.
    /// </summary>
    internal class TypeChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeChangedEvent"/> class.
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
        /// <param name="typeId">
        /// The Id of the incident's new incidentType.
        /// </param>
        [JsonConstructor]
        internal TypeChangedEvent(IncidentEventType type, Guid incidentId, DateTime processTimeUtc, Guid instigatorId, Guid typeId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Holds the id of the new incident type only; the type's name, color and icon come
            // from IncidentType.
            TypeId = typeId;
        }

        /// <summary>
        /// Gets the Id of the incident's new incidentType.
        /// </summary>
        internal Guid TypeId { get; }
    }
}
