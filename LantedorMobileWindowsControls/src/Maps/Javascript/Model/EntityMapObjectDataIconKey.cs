/*
 * Entity marker whose icon shows an image by key. The key is set on the Icon that the base
 * constructor creates.
 */
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal class EntityMapObjectDataIconKey : EntityMapObjectData
    {
        public EntityMapObjectDataIconKey(IEntityMapObjectView mapObjectView, string iconKey) : base(mapObjectView)
        {
            Icon.IconKey = iconKey;
        }
    }
}
