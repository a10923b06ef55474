/*
 * Chooses a template for tree and grouped list rows: tree items get a go-back, group or plain item
 * template, header groups get the group template, and anything else gets none.
 */
using Lantedor.Mobile.Windows.Controls.Data;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Extended
{
    public class ItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate ItemGroupTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }
        public DataTemplate GoBackTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is TreeViewItem treeViewItem)
            {
                // This check comes first, so a nameless item with a parent gets GoBackTemplate
                // even if it has sub items.
                if (string.IsNullOrWhiteSpace(treeViewItem.Name) && treeViewItem.Parent != null)
                {
                    return GoBackTemplate;
                }
                else if (treeViewItem.SubItems != null && treeViewItem.SubItems.Count > 0)
                {
                    return ItemGroupTemplate;
                }
                else
                return ItemTemplate;
            }

            if (item is HeaderItemGroup)
            {
                return GroupTemplate;
            }

            // Returning null leaves every other item type without a template.
            return null;
        }
    }
}
