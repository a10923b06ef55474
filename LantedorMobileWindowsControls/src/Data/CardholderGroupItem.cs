/*
 * Wraps a cardholder group entity for list binding; the attribute maps it to
 * CardholderGroupEntity, and CardholderGroup is null for any other entity type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(CardholderGroupEntity))]
    public class CardholderGroupItem : EntityItem
    {
        #region Public Properties

        public CardholderGroupEntity CardholderGroup => Entity as CardholderGroupEntity;

        #endregion

        #region Constructor

        public CardholderGroupItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
