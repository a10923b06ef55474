namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// The base class of all Incident events, containing parameters common to all concrete implementations.
    /// </summary>
    public abstract class IncidentEvent : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentEvent"/> class.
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
        protected IncidentEvent(IncidentEventType type, Guid incidentId, DateTime processTimeUtc, Guid instigatorId)
        {
            // The converter builds events from JSON, so Type comes from the payload's "Type" field
            // and also selects the concrete subclass.
            Type = type;
            IncidentId = incidentId;
            // Keeps the Kind read from the JSON; the value is not converted to UTC here.
            ProcessTimeUtc = processTimeUtc;
            // The user who made the change; this can be a different person from the incident's
            // owner.
            InstigatorId = instigatorId;
        }

        /// <summary>
        /// Gets the type of event being triggered.
        /// </summary>
        public IncidentEventType Type { get; }

        /// <summary>
        /// Gets the incidentId of the incident that triggered the event.
        /// </summary>
        public Guid IncidentId { get; }

        /// <summary>
        /// Gets the Utc time at which the event was triggered.
        /// </summary>
        public DateTime ProcessTimeUtc { get; }

        /// <summary>
        /// Gets the Id of the user that triggered the event.
        /// </summary>
        public Guid InstigatorId { get; }
    }
}
