using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.EntitySynchronization.Criteria
{
    /// <summary>
    /// Sorts entities by the criteria they match.
    /// </summary>
    public class EntityFilter
    {
        private readonly List<EntityCriteria> _criteria = new List<EntityCriteria>();

        /// <summary>
        /// Adds the criteria to those the filter checks.
        /// </summary>
        protected void CanMatch(EntityCriteria criteria)
        {
            _criteria.Add(criteria);
        }

        /// <summary>
        /// The entities that match one of the criteria.
        /// </summary>
        protected IEnumerable<IEntity> Filter(IEnumerable<IEntity> entities)
        {
            return entities.Where(entity => _criteria.Any(criteria => criteria.Matches(entity))).ToList();
        }

        /// <summary>
        /// The entities under each criteria they match; every criteria has a group, empty or not.
        /// </summary>
        protected IDictionary<EntityCriteria, IList<IEntity>> FilterAndGroup(IEnumerable<IEntity> entities)
        {
            var entityList = entities.ToList();
            return _criteria.ToDictionary(criteria => criteria, criteria => (IList<IEntity>)entityList.Where(criteria.Matches).ToList());
        }
    }
}
