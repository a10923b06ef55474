namespace Lantedor.Mobile.MissionControl.Models
{
    using System;
    using System.Collections.Generic;

    using Lantedor.Mobile.MissionControl.Enums;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when the recipients of an incident have been changed.
    /// </summary>
    internal class RecipientAlteredEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecipientAlteredEvent"/> class.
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
        /// <param name="alterationType">
        /// The alteration type.
        /// </param>
        /// <param name="addedRecipients">
        /// A list of new recipient Ids.
        /// </param>
        /// <param name="removedRecipients">
        /// A list of recipient Ids to remove.
        /// </param>
        /// <param name="recipientsMode">
        /// The recipient mode of the incident.
        /// </param>
        [JsonConstructor]
        internal RecipientAlteredEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            AlterationType alterationType,
            IEnumerable<Guid> addedRecipients,
            IEnumerable<Guid> removedRecipients,
            RecipientsMode recipientsMode)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // AlterationType tells which of the two lists matters for this event.
            AlterationType = alterationType;
            // The recipient ids are copied into new lists so later changes to the caller's
            // enumerables do not affect the event; a null argument throws here.
            AddedRecipients = new List<Guid>(addedRecipients);
            RemovedRecipients = new List<Guid>(removedRecipients);
            // The recipients mode is stored as sent with the event, next to the added and removed
            // ids.
            RecipientsMode = recipientsMode;
        }

        /// <summary>
        /// Gets new recipient Ids.
        /// </summary>
        internal IReadOnlyCollection<Guid> AddedRecipients { get; }

        /// <summary>
        /// Gets recipient Ids to remove.
        /// </summary>
        internal IReadOnlyCollection<Guid> RemovedRecipients { get; }

        /// <summary>
        /// Gets the alteration type.
        /// </summary>
        internal AlterationType AlterationType { get; }

        /// <summary>
        /// Gets the incident recipient mode.
        /// </summary>
        internal RecipientsMode RecipientsMode { get; }
    }
}
