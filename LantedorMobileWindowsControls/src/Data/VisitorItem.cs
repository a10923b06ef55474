/*
 * Wraps an entity as a visitor item; Visitor returns the entity cast to VisitorEntity, or null for
 * any other entity type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(VisitorEntity))]
    public class VisitorItem : EntityItem
    {
        public VisitorEntity Visitor => Entity as VisitorEntity;

        public VisitorItem(Entity entity)
            : base(entity)
        {
        }
    }
}
