/*
 * Turns entities into item objects. At construction it scans the executing assembly for classes
 * marked with EntityAttribute. For each entity, it instantiates the first such class whose
 * attribute's EntityType equals the entity's runtime type, passing the entity to that class's
 * constructor. When none matches, an entity whose EntityType string is in a short fixed list gets
 * a generic EntityItem. Otherwise the result is a task holding null.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Windows.Controls.Builders
{
    public class EntityItemBuilder : IEntityItemBuilder
    {
        private readonly List<Type> _entityClasses;
        private readonly List<string> _genericTypes;

        public EntityItemBuilder()
        {
            _entityClasses = GetTypesWithEntityAttribute().ToList();
            // EntityType names that fall back to the generic EntityItem when no attributed class
            // matches.
            _genericTypes = new List<string>
            {
                "OvertimeRules",
                "Permits",
                "PermitRules"
            };
        }

        public Task<IEntityItem> CreateEntityItem(IEntity entity)
        {
            if (_entityClasses == null || !_entityClasses.Any())
                return null;

            foreach (var type in _entityClasses)
            {
                var attribute = type.GetCustomAttribute<EntityAttribute>();
                // Exact runtime-type comparison, so a subclass of the attribute's type does not
                // match.
                if (attribute != null && attribute.EntityType == entity.GetType())
                {
                    var entityItem = Activator.CreateInstance(type, entity) as IEntityItem;
                    return Task.FromResult(entityItem);
                }
            }

            if(_genericTypes.Contains(entity.EntityType))
            {
                var entityItem = Activator.CreateInstance(typeof(EntityItem), entity) as IEntityItem;
                return Task.FromResult(entityItem);
            }

            return Task.FromResult<IEntityItem>(null);
        }

        /// <summary>
        /// Keeps input order and skips entities for which no item could be built.
        /// </summary>
        public async Task<IList<IEntityItem>> CreateEntityItems(IEnumerable<Entity> entities)
        {
            var entityItems = new List<IEntityItem>();

            foreach (var entity in entities)
            {
                var entityItem = await CreateEntityItem(entity);

                if (entityItem != null)
                    entityItems.Add(entityItem);
            }
            return await Task.FromResult((IList<IEntityItem>)entityItems);
        }

        IEnumerable<Type> GetTypesWithEntityAttribute()
        {
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                // Passing inherit true also picks up types whose base class carries the attribute.
                if (type.GetCustomAttributes(typeof(EntityAttribute), true).Length > 0)
                {
                    yield return type;
                }
            }
        }
    }
}
