namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when an incident has been created.
    /// </summary>
    internal class IncidentCreatedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentCreatedEvent"/> class.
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
        /// <param name="parentId">
        /// The Id of the incident which is the parent of current incident.
        /// </param>
        [JsonConstructor]
        internal IncidentCreatedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            Guid? parentId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // A null ParentId means the new incident stands alone; otherwise it was created as a
            // sub-incident of that parent.
            ParentId = parentId;
        }

        /// <summary>
        /// Gets the Id of the incident which is the parent of current incident.
        /// </summary>
        internal Guid? ParentId { get; }
    }
}
