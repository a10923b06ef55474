using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.EntitySynchronization.Criteria
{
    /// <summary>
    /// Properties of an entity: those that must hold a given value for the entity to match, and
    /// those whose changes count.
    /// </summary>
    public sealed class EntityCriteria
    {
        internal EntityCriteria(IReadOnlyDictionary<string, string> propertyValues, IReadOnlyList<string> properties)
        {
            PropertyValues = propertyValues;
            Properties = properties;
        }

        /// <summary>
        /// The values the entity's fields must hold, compared without regard to case.
        /// </summary>
        public IReadOnlyDictionary<string, string> PropertyValues { get; }

        /// <summary>
        /// The properties whose changes count.
        /// </summary>
        public IReadOnlyList<string> Properties { get; }

        public bool Matches(IEntity entity)
        {
            return entity != null && PropertyValues.All(pair => string.Equals(ReadProperty(entity, pair.Key), pair.Value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The value of a property of the entity, or of its field of that name when the entity's
        /// type has no such property; null when it has neither.
        /// </summary>
        internal static string ReadProperty(IEntity entity, string name)
        {
            var property = entity.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            if (property != null)
                return property.GetValue(entity)?.ToString();

            return entity.HasField(name) ? entity.GetField(name) : null;
        }
    }

    /// <summary>
    /// Builds an <see cref="EntityCriteria"/>.
    /// </summary>
    public sealed class EntityCriteriaBuilder
    {
        private readonly Dictionary<string, string> _propertyValues = new Dictionary<string, string>();
        private readonly List<string> _properties = new List<string>();

        public EntityCriteriaBuilder WithPropertyValue(string name, string value)
        {
            _propertyValues[name] = value;
            return this;
        }

        public EntityCriteriaBuilder WithProperty(string name)
        {
            if (!_properties.Contains(name))
                _properties.Add(name);
            return this;
        }

        public EntityCriteria Build() => new EntityCriteria(new Dictionary<string, string>(_propertyValues), _properties.ToList());
    }
}
