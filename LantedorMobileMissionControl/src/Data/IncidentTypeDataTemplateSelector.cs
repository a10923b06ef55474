/*
 * Picks the list template for incident type entries: CategoryTemplate for categories, TypeTemplate
 * for everything else.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Data
{
    public class IncidentTypeDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CategoryTemplate { get; set; }
        public DataTemplate TypeTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item must be a non-null IncidentTypeItem, otherwise this throws.
            return ((IncidentTypeItem)item).IsCategory ? CategoryTemplate : TypeTemplate;
        }
    }
}
