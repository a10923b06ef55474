namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// Represents a Mission Control priority.
    /// </summary>
    public class Priority
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Priority"/> class.
        /// </summary>
        /// <param name="id">The priority id.</param>
        /// <param name="name">The name.</param>
        public Priority(Guid id, string name)
        {
            // A priority is only an id and a name, and incidents and types point to it by
            // PriorityId.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the priority id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }
    }
}
