/*
 * Returns the same template for every item, looked up by key from one EntitySelectionTemplate
 * resource created with the selector; the item and the container are ignored.
 */
using Lantedor.Mobile.Windows.Controls.DataTemplates;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public class EntitySelectionTemplateSelector : DataTemplateSelector
    {
        private readonly EntitySelectionTemplate _entitySelectionTemplate;

        public EntitySelectionTemplateSelector()
        {
            _entitySelectionTemplate = new EntitySelectionTemplate();
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return _entitySelectionTemplate["EntitySelectionTemplate"] as DataTemplate;
        }
    }
}
