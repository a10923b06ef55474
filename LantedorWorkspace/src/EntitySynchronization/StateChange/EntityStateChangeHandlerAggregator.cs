/*
 * Routes each state-change event to the handlers registered for it. A handler is called only when
 * its criteria match the entity's new state.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.Workspace.EntitySynchronization.Criteria;

namespace Lantedor.Workspace.EntitySynchronization.StateChange
{
    /// <summary>
    /// Passes each state change to the handlers registered for criteria the entity matches.
    /// </summary>
    public class EntityStateChangeHandlerAggregator
    {
        /// <summary>
        /// Registrations are kept in order, and duplicates are allowed, so a handler registered
        /// twice is called twice.
        /// </summary>
        private readonly List<KeyValuePair<EntityCriteria, IEntityStateChangeHandler>> _handlers = new List<KeyValuePair<EntityCriteria, IEntityStateChangeHandler>>();

        protected void Register(EntityCriteria criteria, IEntityStateChangeHandler handler)
        {
            _handlers.Add(new KeyValuePair<EntityCriteria, IEntityStateChangeHandler>(criteria, handler));
        }

        public void OnStateChange(object sender, MeaningfulEntityStateChangeEventArgs eventArgs)
        {
            // The matches are copied with ToList before any handler runs, so the list can change
            // during the calls without breaking the loop. When several registrations match, each
            // handler is called, in registration order.
            foreach (var registration in _handlers.Where(r => r.Key.Matches(eventArgs.Entity)).ToList())
                registration.Value.OnEntityStateChange(eventArgs.Entity, eventArgs.ChangedProperties);
        }
    }
}
