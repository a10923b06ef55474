/*
 * Wraps an entity as a user item; User returns the entity cast to UserEntity, or null for any
 * other entity type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(UserEntity))]
    public class UserItem : EntityItem
    {
        public UserEntity User => Entity as UserEntity;

        public UserItem(Entity entity)
            : base(entity)
        {
        }
    }
}
