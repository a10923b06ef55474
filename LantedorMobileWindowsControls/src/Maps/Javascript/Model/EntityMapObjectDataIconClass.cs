/*
 * Entity marker whose icon also has a CSS class name. The name is written onto the Icon that the
 * base constructor has already created.
 */
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal class EntityMapObjectDataIconClass : EntityMapObjectData
    {

        public EntityMapObjectDataIconClass() { }

        public EntityMapObjectDataIconClass(IEntityMapObjectView mapObjectView, string iconClass) : base(mapObjectView)
        {
            Icon.IconClassName = iconClass;
        }
    }
}
