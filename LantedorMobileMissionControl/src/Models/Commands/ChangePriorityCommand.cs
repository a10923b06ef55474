namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    /// <summary>
    /// Describes a command that represents the changing of the priority of an incident.
    /// </summary>
    public class ChangePriorityCommand : SpecificIncidentCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePriorityCommand"/> class.
        /// </summary>
        /// <param name="incidentId">Id of the incident being targeted.</param>
        /// <param name="priorityId">New priority Id.</param>
        public ChangePriorityCommand(Guid incidentId, Guid priorityId)
            : base(incidentId) =>
            PriorityId = priorityId;

        /// <inheritdoc/>
        public override MCCommandType Type => MCCommandType.ChangePriority;

        /// <summary>
        /// Gets the new priority Id.
        /// </summary>
        public Guid PriorityId { get; }
    }
}
