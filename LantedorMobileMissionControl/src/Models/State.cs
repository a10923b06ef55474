namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// Represents a Mission Control state.
    /// </summary>
    public class State
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="State"/> class.
        /// </summary>
        /// <param name="id">The state id.</param>
        /// <param name="name">The name.</param>
        /// <param name="allowedUsers">The allowed users.</param>
        /// <param name="outgoingStateIds">The outgoing state ids.</param>
        public State(Guid id, string name, Guid[] allowedUsers, Guid[] outgoingStateIds)
        {
            // The arrays are stored as given without a copy, so changes made through the arrays
            // are also seen in this State.
            Id = id;
            Name = name;
            AllowedUsers = allowedUsers;
            // OutgoingStateIds lists the states this state can change to, and AllowedUsers lists
            // the users allowed to make a change.
            OutgoingStateIds = outgoingStateIds;
        }

        /// <summary>
        /// Gets the state id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the allowed users.
        /// </summary>
        public Guid[] AllowedUsers { get; }

        /// <summary>
        /// Gets the outgoing state ids.
        /// </summary>
        public Guid[] OutgoingStateIds { get; }
    }
}
