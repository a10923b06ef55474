/*
 * Wraps a map entity for list binding; the attribute maps it to MapEntity, and Map is null when
 * the entity is another type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(MapEntity))]
    public class MapItem : EntityItem
    {
        #region Public Properties

        public MapEntity Map => Entity as MapEntity;

        #endregion

        #region Constructor

        public MapItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
