/*
 * Attribute that records an entity Type, given to the constructor and readable or replaceable
 * through EntityType.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls.Attributes
{
    public sealed class EntityAttribute : Attribute
    {
        public Type EntityType { get; set; }

        public EntityAttribute(Type entityType)
        {
            EntityType = entityType;
        }
    }
}
