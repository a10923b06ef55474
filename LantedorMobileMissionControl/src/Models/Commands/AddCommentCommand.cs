namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Describes a command that represents adding a comment to an incident.
    /// </summary>
    public class AddCommentCommand : SpecificIncidentCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddCommentCommand"/> class.
        /// </summary>
        /// <param name="incidentId">Id of the incident to which the comment is related.</param>
        /// <param name="comment">The comment.</param>
        public AddCommentCommand(Guid incidentId, string comment)
                : base(incidentId) =>
            this.Comment = comment;

        /// <inheritdoc/>
        public override MCCommandType Type => MCCommandType.AddComment;

        /// <summary>
        /// Gets the comment text that has been added to the incident.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Comment { get; }
    }
}
