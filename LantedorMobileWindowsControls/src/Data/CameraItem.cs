/*
 * Wraps a camera entity that can be favorited and reports camera support. Unlike the other item
 * types here, its constructor accepts only a CameraEntity, so Camera is non-null whenever a camera
 * was passed.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(CameraEntity))]
    public class CameraItem : EntityItem
    {
        #region  Overrides

        public override bool CanFavorite => true;

        public override bool SupportsCameras => true;

        #endregion

        #region Public Properties

        public CameraEntity Camera => Entity as CameraEntity;

        #endregion

        #region Constructor

        public CameraItem(CameraEntity camera) : base(camera)
        {
        }

        #endregion       
    }
}
