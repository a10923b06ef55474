namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when an incident's priority has been changed.
    /// </summary>
    internal class PriorityChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityChangedEvent"/> class.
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
        /// <param name="priorityId">
        /// The Id of the incident's new priority.
        /// </param>
        [JsonConstructor]
        internal PriorityChangedEvent(IncidentEventType type, Guid incidentId, DateTime processTimeUtc, Guid instigatorId, Guid priorityId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Holds the id of the new priority only; the name has to be looked up in the Priority
            // list.
            PriorityId = priorityId;
        }

        /// <summary>
        /// Gets the Id of the incident's new priority.
        /// </summary>
        internal Guid PriorityId { get; }
    }
}
