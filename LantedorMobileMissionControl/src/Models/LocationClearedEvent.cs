namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// Triggered when an incident's location has been cleared.
    /// </summary>
    internal class LocationClearedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocationClearedEvent"/> class.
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
        public LocationClearedEvent(IncidentEventType type, Guid incidentId, DateTime processTimeUtc, Guid instigatorId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
        }
    }
}
