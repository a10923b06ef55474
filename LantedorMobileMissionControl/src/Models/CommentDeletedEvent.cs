namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Triggered when a comment has been deleted from an incident.
    /// </summary>
    public class CommentDeletedEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentDeletedEvent"/> class.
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
        /// The Id of the comment that has been deleted from the incident.
        /// </param>
        [JsonConstructor]
        public CommentDeletedEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            Guid commentId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // Only the id comes with this event; anything that shows the comment must remove it by
            // matching this id.
            CommentId = commentId;
        }

        /// <summary>
        /// Gets the Id of the deleted comment from an incident.
        /// </summary>
        public Guid CommentId { get; }
    }
}
