namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Lantedor.Mobile.MissionControl.Enums;

    using Newtonsoft.Json;

    /// <summary>
    /// The note added event for an incident.
    /// </summary>
    public class NoteAddedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoteAddedEvent"/> class.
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
        /// <param name="displayText">
        /// The note string to be displayed in the incident blotter.
        /// </param>
        /// <param name="payload">
        /// The payload of the note.
        /// </param>
        /// <param name="payloadFormat">
        /// The type of the payload, to tell Mission Control how to interpret it.
        /// </param>
        [JsonConstructor]
        public NoteAddedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            string displayText,
            string payload,
            NoteDataFormat payloadFormat)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // DisplayText is shown to users; Payload is kept as raw text and is read according to
            // PayloadFormat.
            DisplayText = displayText;
            Payload = payload;
            // Code that reads Payload must check this format first, because the string alone does
            // not say how to interpret it.
            PayloadFormat = payloadFormat;
        }

        /// <summary>
        /// Gets the note string to be displayed in the incident blotter.
        /// </summary>
        public string DisplayText { get; }

        /// <summary>
        /// Gets the payload of the note.
        /// </summary>
        public string Payload { get; }

        /// <summary>
        /// Gets the type of the payload, to tell Mission Control how to interpret it.
        /// </summary>
        public NoteDataFormat PayloadFormat { get; }
    }
}
