/*
 * Wraps an LPR unit entity that can be favorited; the attribute maps it to LprUnitEntity, and
 * LprUnit is null for other entity types.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(LprUnitEntity))]
    public class LprUnitItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => true;

        #endregion

        #region Public Properties
        public LprUnitEntity LprUnit => Entity as LprUnitEntity;

        #endregion

        #region Constructor

        public LprUnitItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
