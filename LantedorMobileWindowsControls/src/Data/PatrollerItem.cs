/*
 * Wraps a PatrollerEntity as a list item. The Entity attribute ties the item to that type, and the
 * CanFavorite override returns true.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(PatrollerEntity))]
    public class PatrollerItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => true;

        #endregion

        #region Constructor

        public PatrollerItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
