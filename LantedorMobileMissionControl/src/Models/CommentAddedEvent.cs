namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when a comment has been added to an incident.
    /// </summary>
    public class CommentAddedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentAddedEvent"/> class.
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
        /// <param name="commentId">
        /// The Id of the comment that has been added to the incident.
        /// </param>
        /// <param name="comment">
        /// The comment that has been added to the incident.
        /// </param>
        [JsonConstructor]
        public CommentAddedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            Guid commentId,
            string comment)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // CommentId identifies the comment, so later change and delete events for it can find
            // it.
            CommentId = commentId;
            // The comment text is stored as received and may be null or empty if the JSON leaves
            // it out.
            Comment = comment;
        }

        /// <summary>
        /// Gets the Id of the comment that has been added to the incident.
        /// </summary>
        public Guid CommentId { get; }

        /// <summary>
        /// Gets the comment that has been added to the incident.
        /// </summary>
        public string Comment { get; }
    }
}
