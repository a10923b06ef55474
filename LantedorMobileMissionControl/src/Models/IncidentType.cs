namespace Lantedor.Mobile.MissionControl.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a Mission Control incident.
    /// </summary>
    public class IncidentType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentType"/> class.
        /// </summary>
        /// <param name="id">The incident type id.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="isManuallyTriggerable">Is manual triggerable.</param>
        /// <param name="categoryId">The category id.</param>
        /// <param name="priorityId">The priority id.</param>
        /// <param name="subIncidentIds">The sub incident ids.</param>
        /// <param name="argbColor">The color.</param>
        /// <param name="iconId">The icon id.</param>
        public IncidentType(Guid id, string name, string description, bool isManuallyTriggerable, Guid? categoryId, Guid priorityId, IEnumerable<Guid> subIncidentIds, string argbColor, Guid iconId)
        {
            // Values are stored as given, with no validation or defaults.
            Id = id;
            Name = name;
            Description = description;
            // IsManuallyTriggerable is the flag that says whether this type may be used in a
            // TriggerIncidentCommand.
            IsManuallyTriggerable = isManuallyTriggerable;
            // A null CategoryId means the type does not belong to any category.
            CategoryId = categoryId;
            // PriorityId is the type's own priority setting; each incident keeps its own
            // PriorityId.
            PriorityId = priorityId;
            // SubIncidentIds keeps the caller's enumerable itself without copying it, so it can be
            // null and a lazy sequence is evaluated each time it is read.
            SubIncidentIds = subIncidentIds;
            ArgbColor = argbColor;
            IconId = iconId;
        }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets a value indicating whether is manually triggerable.
        /// </summary>
        public bool IsManuallyTriggerable { get; }

        /// <summary>
        /// Gets the category id.
        /// </summary>
        public Guid? CategoryId { get; }

        /// <summary>
        /// Gets the priority id.
        /// </summary>
        public Guid PriorityId { get; }

        /// <summary>
        /// Gets the sub incident ids.
        /// </summary>
        public IEnumerable<Guid> SubIncidentIds { get; }

        /// <summary>
        /// Gets the color.
        /// </summary>
        public string ArgbColor { get; }

        /// <summary>
        /// Gets the icon id.
        /// </summary>
        public Guid IconId { get; }
    }
}
