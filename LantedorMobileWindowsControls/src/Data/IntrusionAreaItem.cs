/*
 * Wraps an intrusion area entity, which can be favorited and selected; AreaEntity casts the base
 * entity and is null when another type is held.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(IntrusionAreaEntity))]
    public class IntrusionAreaItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => true;

        public override bool IsSelectable => true;

        #endregion

        #region Public Properties

        public IntrusionAreaEntity AreaEntity => Entity as IntrusionAreaEntity;

        #endregion

        #region Constructor

        public IntrusionAreaItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
