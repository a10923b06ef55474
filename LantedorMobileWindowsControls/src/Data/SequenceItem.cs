/*
 * Wraps a SequenceEntity as a list item. The Entity attribute ties the item to that type, and the
 * CanFavorite override returns true.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(SequenceEntity))]
    public class SequenceItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => true;

        #endregion

        #region Constructor

        public SequenceItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
