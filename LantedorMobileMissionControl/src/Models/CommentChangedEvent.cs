namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when a comment has been changed of an incident.
    /// </summary>
    public class CommentChangedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentChangedEvent"/> class.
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
        /// The Id of the comment that has been changed.
        /// </param>
        /// <param name="comment">
        /// The comment that has been changed of the incident.
        /// </param>
        [JsonConstructor]
        public CommentChangedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            Guid commentId,
            string comment)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Same id as the CommentAddedEvent that created this comment, so the change can be
            // matched to it.
            CommentId = commentId;
            // Holds the complete new comment text, which replaces the earlier text rather than
            // adding to it.
            Comment = comment;
        }

        /// <summary>
        /// Gets the Id of the changed comment of the incident.
        /// </summary>
        public Guid CommentId { get; }

        /// <summary>
        /// Gets the changed comment of the incident.
        /// </summary>
        public string Comment { get; }
    }
}
