namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when an incident's state has been changed.
    /// </summary>
    public class StateChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateChangedEvent"/> class.
        /// </summary>
        /// <param name="type">The type of event being triggered.</param>
        /// <param name="incidentId">The incidentId of the incident that triggered the event.</param>
        /// <param name="processTimeUtc">The Utc time at which the event was triggered.</param>
        /// <param name="instigatorId">The Id of the user that triggered the event.</param>
        /// <param name="stateId">The new state id of the incident.</param>
        [JsonConstructor]
        public StateChangedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            Guid stateId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Holds the id of the new state only; known state ids are listed in StateGuids.
            StateId = stateId;
        }

        /// <summary>
        /// Gets the new state id of the incident.
        /// </summary>
        public Guid StateId { get; }
    }
}
