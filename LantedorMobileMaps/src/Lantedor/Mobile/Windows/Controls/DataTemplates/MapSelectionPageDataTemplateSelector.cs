/*
 * Chooses the row template for the map selection list. Incident views get the incident template
 * and every other element view gets the entity template.
 */
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Maps.DataTemplates;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.DataTemplates
{
    public class MapSelectionPageDataTemplateSelector : DataTemplateSelector
    {
        private readonly IncidentSelectionTemplate _incidentSelectionTemplate;
        private readonly EntitySelectionTemplate _entitySelectionTemplate;

        /// <summary>
        /// Both templates are created once and reused for every item.
        /// </summary>
        public MapSelectionPageDataTemplateSelector()
        {
            _incidentSelectionTemplate = new IncidentSelectionTemplate();
            _entitySelectionTemplate = new EntitySelectionTemplate();
        }

        /// <summary>
        /// Items that are not element views get no template. Each template is looked up by its
        /// resource key inside its own template object.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var elementView = (item as IElementView);
            if (elementView == null)
            {
                return null;
            }            
            return elementView is Mobile.Maps.Data.IncidentSelectionView ?
                _incidentSelectionTemplate["IncidentSelectionTemplate"] as DataTemplate :
                _entitySelectionTemplate["EntitySelectionTemplate"] as DataTemplate;
        }
    }
}
