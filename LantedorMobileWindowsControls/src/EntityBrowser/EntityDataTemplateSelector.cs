/*
 * Picks a row template for the entity browser: groups get the group template, wrapped entity items
 * are unwrapped to their entity, and that entity's type chooses the area, people or default
 * template.
 */
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    public class EntityDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AreaTemplate { get; set; }
        public DataTemplate EntityTemplate { get; set; }
        public DataTemplate PeopleTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is EntityItemGroup)
                return GroupTemplate;
            // Unwrapping lets the switch below match the wrapped entity rather than the wrapper; a
            // null item or null entity matches no type pattern and falls to the default template.
            if (item is EntityItem)
                item = (item as EntityItem).Entity;

            switch (item)
            {
                case AreaEntity _:
                    return AreaTemplate;
                case CardholderEntity _:
                case UserEntity _:
                    return PeopleTemplate;
                default:
                    return EntityTemplate;
            }
        }
    }
}
