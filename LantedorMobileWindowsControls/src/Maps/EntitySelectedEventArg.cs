using System;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    /// <summary>
    /// Class for entity selection event arguments
    /// </summary>
    public class EntitySelectedEventArg : EventArgs
    {
        /// <summary>
        /// Gets the id of the selected entity.
        /// </summary>
        /// <value>
        /// The unique entity identifier.
        /// </value>
        public Guid Id { get; }

        /// <summary>
        /// Create a new instance of <see cref="EntitySelectedEventArg"/>
        /// </summary>
        /// <param name="id">Guid of the entity.</param>
        public EntitySelectedEventArg(Guid id)
        {
            // May be Guid.Empty; nothing here checks it.
            Id = id;
        }
    }
}
