/*
 * Wraps an application entity for list binding; the attribute maps it to ApplicationEntity, and
 * Application is null when the base entity is another type.
 */
using Lantedor.Mobile.Windows.Controls.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    [Entity(typeof(ApplicationEntity))]
    public class ApplicationItem : EntityItem
    {
        #region Public Properties

        public ApplicationEntity Application => Entity as ApplicationEntity;
     
        #endregion

        #region Constructor

        public ApplicationItem(Entity entity) : base(entity)
        {
        }

        #endregion
    }
}
