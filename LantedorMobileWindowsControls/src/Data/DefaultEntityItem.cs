/*
 * Sealed item that adds nothing to EntityItem and keeps every base default for the entity it
 * wraps.
 */
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public sealed class DefaultEntityItem : EntityItem
    {
        #region Constructors

        public DefaultEntityItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
