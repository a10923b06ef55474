namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    using Lantedor.Mobile.Interfaces.Data;

    using Newtonsoft.Json;

    /// <summary>
    /// Describes a command that represents the triggering of a new incident.
    /// </summary>
    public class TriggerIncidentCommand : IMCCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerIncidentCommand"/> class.
        /// </summary>
        /// <param name="incidentTypeId">Id of the incident type to trigger.</param>
        /// <param name="location">Optional location to associate with the incident.</param>
        /// <param name="externalId">Optional external Id for the incident.</param>
        public TriggerIncidentCommand(Guid incidentTypeId, IncidentLocation location, string externalId = null)
        {
            // ExternalId is left out of the JSON when it is null, because its property ignores
            // null values.
            this.IncidentTypeId = incidentTypeId;
            this.ExternalId = externalId;

            // The location is kept only when IsSet is true; otherwise Location stays null and is
            // left out of the JSON.
            if (location.IsSet)
            {
                this.Location = location;
            }
        }

        /// <inheritdoc/>
        public MCCommandType Type => MCCommandType.TriggerIncident;

        /// <summary>
        /// Gets the Id of the incident type to trigger.
        /// </summary>
        public Guid IncidentTypeId { get; }

        /// <summary>
        /// Gets the optional location.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IncidentLocation Location { get; }

        /// <summary>
        /// Gets the optional external Id.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ExternalId { get; }
    }
}
