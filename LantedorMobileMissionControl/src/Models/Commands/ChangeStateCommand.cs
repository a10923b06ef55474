namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    /// <summary>
    /// Describes a command that represents the changing of state of an incident.
    /// </summary>
    public class ChangeStateCommand : SpecificIncidentCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeStateCommand"/> class.
        /// </summary>
        /// <param name="incidentId">Id of the incident being targeted.</param>
        /// <param name="stateId">New state Id.</param>
        public ChangeStateCommand(Guid incidentId, Guid stateId)
            : base(incidentId) =>
            StateId = stateId;

        /// <inheritdoc/>
        public override MCCommandType Type => MCCommandType.ChangeState;

        /// <summary>
        /// Gets the new state Id.
        /// </summary>
        public Guid StateId { get; }
    }
}
