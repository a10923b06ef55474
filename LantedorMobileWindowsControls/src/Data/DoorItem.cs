/*
 * Wraps a door entity, which opts into favorites, actions and camera support; the attribute maps
 * it to DoorEntity, and Door is null for any other entity type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(DoorEntity))]
    public class DoorItem : EntityItem
    {
        #region Overrides

        public override bool CanFavorite => true;

        public override bool SupportsActions => true;

        public override bool SupportsCameras => true;

        #endregion

        #region Public Properties

        public DoorEntity Door => Entity as DoorEntity;

        #endregion

        #region Constructor

        public DoorItem(Entity entity) : base(entity)
        {
        }

        #endregion       
    }
}
