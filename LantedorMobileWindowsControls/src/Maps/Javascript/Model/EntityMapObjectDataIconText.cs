/*
 * Entity marker whose icon shows text. One constructor also passes a square icon size to the base;
 * the other leaves the size unset.
 */
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal class EntityMapObjectDataIconText : EntityMapObjectData
    {
        public EntityMapObjectDataIconText(IEntityMapObjectView mapObjectView, string iconText, int iconSize) : base(mapObjectView, iconSize)
        {
            Icon.IconText = iconText;
        }

        public EntityMapObjectDataIconText(IEntityMapObjectView mapObjectView, string iconText) : base(mapObjectView)
        {
            Icon.IconText = iconText;
        }
    }
}
