/*
 * Wraps a cardholder entity for list binding; the attribute maps it to CardholderEntity, and
 * Cardholder is null when another entity type is held.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(CardholderEntity))]
    public class CardholderItem : EntityItem
    {
        #region Public Properties

        public CardholderEntity Cardholder => Entity as CardholderEntity;

        #endregion

        #region Constructor

        public CardholderItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
