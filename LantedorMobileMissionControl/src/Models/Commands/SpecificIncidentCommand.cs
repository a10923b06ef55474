namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Describes a command that is targeted to a specific incident.
    /// </summary>
    public abstract class SpecificIncidentCommand : IMCCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpecificIncidentCommand"/> class.
        /// </summary>
        /// <param name="incidentId">The Id of the incident being targeted by this command.</param>
        protected SpecificIncidentCommand(Guid incidentId) => IncidentId = incidentId;

        /// <inheritdoc/>
        public abstract MCCommandType Type { get; }

        /// <summary>
        /// Gets the Id of the Incident being targeted by this command.
        /// </summary>
        [JsonIgnore]
        public Guid IncidentId { get; }
    }
}
