namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    /// <summary>
    /// Describes a command that represents placing an incident on hold.
    /// </summary>
    public class PlaceOnHoldCommand : SpecificIncidentCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceOnHoldCommand"/> class.
        /// </summary>
        /// <param name="incidentId">Id of the incident being targeted.</param>
        /// <param name="delayInSeconds">The delay in seconds.</param>
        public PlaceOnHoldCommand(Guid incidentId, int delayInSeconds)
            : base(incidentId) =>
            this.DelayInSeconds = delayInSeconds;

        /// <inheritdoc/>
        public override MCCommandType Type => MCCommandType.PlaceOnHold;

        /// <summary>
        /// Gets the delay in seconds.
        /// </summary>
        public int DelayInSeconds { get; }
    }
}
