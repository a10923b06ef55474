namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.MissionControl.Enums;

    /// <summary>
    /// Represents a Mission Control incident.
    /// </summary>
    public class Incident
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Incident"/> class.
        /// </summary>
        /// <param name="id">The incident id.</param>
        /// <param name="name">The incident name.</param>
        /// <param name="typeId">The incident's type id.</param>
        /// <param name="description">The incident description.</param>
        /// <param name="displayId">The incident displayId.</param>
        /// <param name="recipientsMode">The incident's recipients mode.</param>
        /// <param name="stateId">The incident's state id.</param>
        /// <param name="priorityId">The incident's priority id.</param>
        /// <param name="ownerId">The incident's owner id (null if none).</param>
        /// <param name="triggerTimeUtc">The incident's trigger time in utc.</param>
        /// <param name="iconId">The incident's icon id.</param>
        /// <param name="argbColor">The incident's color in argb.</param>
        /// <param name="location">The incident's location as <see cref="IncidentLocation"/>. </param>
        /// <param name="currentStepId">If present, the incident's current procedure step id.</param>
        /// <param name="procedureId">If present, the procedure Id associated with the incident.</param>
        /// <param name="procedureRevision">If present, the procedure revision at the time the incident was last acknowledged.</param>
        /// <param name="parentId">If present, the parent Incident Id of this incident.</param>
        public Incident(
            Guid id,
            string name,
            Guid typeId,
            string description,
            string displayId,
            RecipientsMode recipientsMode,
            Guid stateId,
            Guid priorityId,
            Guid? ownerId,
            DateTime triggerTimeUtc,
            Guid iconId,
            string argbColor,
            IncidentLocation location,
            Guid? currentStepId,
            Guid? procedureId,
            int? procedureRevision,
            Guid? parentId)
        {
            // Values are stored as given; the nullable ids and ProcedureRevision are null when the
            // incident has no owner, procedure or parent.
            Id = id;
            Name = name;
            TypeId = typeId;
            Description = description;
            // DisplayId is the text shown to users, while Id is the key used in commands and
            // events.
            DisplayId = displayId;
            RecipientsMode = recipientsMode;
            // StateId can be compared with the ids in StateGuids, and the State with this id lists
            // the allowed next states.
            StateId = stateId;
            PriorityId = priorityId;
            // A null OwnerId means nobody owns the incident, and the same meaning is used by
            // OwnershipChangedEvent.
            OwnerId = ownerId;
            // The trigger time is kept as received; its Kind is not changed to UTC here.
            TriggerTimeUtc = triggerTimeUtc;
            IconId = iconId;
            // ArgbColor is kept as a raw string, so any code that draws it has to parse it first.
            ArgbColor = argbColor;
            // A LocationClearedEvent means the incident no longer has a location, so check
            // Location before using it.
            Location = location;
            // CurrentStepId, ProcedureId and ProcedureRevision describe the procedure; all three
            // are null when the incident has no procedure.
            CurrentStepId = currentStepId;
            ProcedureId = procedureId;
            // Compare ProcedureRevision with Procedure.Revision to see whether the procedure has
            // changed since the incident was last acknowledged.
            ProcedureRevision = procedureRevision;
            // ParentId links a sub-incident to the incident it belongs to, as
            // IncidentCreatedEvent.ParentId does.
            ParentId = parentId;
        }

        /// <summary>
        /// Gets the incident Id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the incident name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the incident's type id.
        /// </summary>
        public Guid TypeId { get; }

        /// <summary>
        /// Gets the incident's description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the incident's displayId.
        /// </summary>
        public string DisplayId { get; }

        /// <summary>
        /// Gets the incidents recipient mode.
        /// </summary>
        public RecipientsMode RecipientsMode { get; }

        /// <summary>
        /// Gets the incident's state id.
        /// </summary>
        public Guid StateId { get; }

        /// <summary>
        /// Gets the incident's priority id.
        /// </summary>
        public Guid PriorityId { get; }

        /// <summary>
        /// Gets the incident's owner id (null if none).
        /// </summary>
        public Guid? OwnerId { get; }

        /// <summary>
        /// Gets the incident's trigger time in utc.
        /// </summary>
        public DateTime TriggerTimeUtc { get; }

        /// <summary>
        /// Gets the incident's icon Id.
        /// </summary>
        public Guid IconId { get; }

        /// <summary>
        /// Gets the incident's color in argb.
        /// </summary>
        public string ArgbColor { get; }

        /// <summary>
        /// Gets the incident's location as <see cref="IncidentLocation"/>.
        /// </summary>
        public IncidentLocation Location { get; }

        /// <summary>
        /// Gets the id of the incident's current procedure step (if any).
        /// </summary>
        public Guid? CurrentStepId { get; }

        /// <summary>
        /// Gets the id of the procedure associated with the incident (if any).
        /// </summary>
        public Guid? ProcedureId { get;  }

        /// <summary>
        /// Gets the procedure revision at the time the incident was last acknowledged (if any).
        /// </summary>
        public int? ProcedureRevision { get;  }

        /// <summary>
        /// Gets the Id of the parent incident, if any.
        /// </summary>
        public Guid? ParentId { get; }
    }
}
