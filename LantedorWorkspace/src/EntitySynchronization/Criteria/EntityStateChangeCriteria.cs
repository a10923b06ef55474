/*
 * Compares two states of an entity over the Properties of its EntityCriteria only; the criteria's
 * PropertyValues play no part.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.EntitySynchronization.Criteria
{
    /// <summary>
    /// Tells which of the criteria's properties differ between two states of an entity.
    /// </summary>
    public sealed class EntityStateChangeCriteria
    {
        private readonly EntityCriteria _criteria;

        public EntityStateChangeCriteria(EntityCriteria criteria)
        {
            _criteria = criteria;
        }

        public ISet<string> GetChangedProperties(IEntity newState, IEntity oldState)
        {
            // Values compare as strings, case-sensitively. A null old state reads as null for
            // every property, so each property holding a value on the new state counts as changed.
            return new HashSet<string>(_criteria.Properties.Where(property =>
                EntityCriteria.ReadProperty(newState, property) != (oldState == null ? null : EntityCriteria.ReadProperty(oldState, property))));
        }
    }
}
