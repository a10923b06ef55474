/*
 * Wraps a hotlist entity; it restates that hotlists cannot be favorited and, unlike most item
 * types here, has no typed accessor.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(HotlistEntity))]
    public class HotlistItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => false;
     
        #endregion

        #region Constructor

        public HotlistItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
