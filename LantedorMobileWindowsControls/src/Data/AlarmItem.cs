/*
 * Wraps an alarm entity for list binding; the Entity attribute ties the class to AlarmEntity, and
 * Alarm gives null if the wrapped entity is another type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(AlarmEntity))]
    public class AlarmItem : EntityItem
    {
        #region Public Properties

        public AlarmEntity Alarm => Entity as AlarmEntity;

        #endregion

        #region Constructor

        public AlarmItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
