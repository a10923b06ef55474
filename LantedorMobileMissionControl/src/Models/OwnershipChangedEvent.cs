namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when an incident's owner has been changed.
    /// </summary>
    internal class OwnershipChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OwnershipChangedEvent"/> class.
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
        /// <param name="owner">
        /// The Id of the user that is now the owner of the incident.
        /// </param>
        [JsonConstructor]
        internal OwnershipChangedEvent(IncidentEventType type, Guid incidentId, DateTime processTimeUtc, Guid instigatorId, Guid? owner)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // A null Owner means the incident no longer has an owner, not that the owner is
            // unknown.
            Owner = owner;
        }

        /// <summary>
        /// Gets the Id of the user that is now the owner of the incident.
        /// </summary>
        internal Guid? Owner { get; }
    }
}
