/*
 * Wraps an entity as a user group item; UserGroup returns the entity cast to UserGroupEntity, or
 * null for any other entity type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(UserGroupEntity))]
    public class UserGroupItem : EntityItem
    {
        public UserGroupEntity UserGroup => Entity as UserGroupEntity;

        public UserGroupItem(Entity entity)
            : base(entity)
        {
        }
    }
}
