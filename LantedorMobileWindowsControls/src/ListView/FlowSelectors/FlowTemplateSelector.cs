/*
 * A template that lets a subclass pick a DataTemplate for each item and column, and rejects any
 * pick that would itself be a selector.
 */
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.ListView.FlowSelectors
{
    public abstract class FlowTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, int columnIndex, BindableObject container)
        {
            var template = OnSelectTemplate(item, columnIndex, container);
            // DataTemplateSelector and this type both derive from DataTemplate, so this check
            // catches a nested selector before it is returned where a concrete template is
            // expected.
            if (template is DataTemplateSelector || template is FlowTemplateSelector)
                throw new NotSupportedException("FlowTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, int columnIndex, BindableObject container);
    }
}
