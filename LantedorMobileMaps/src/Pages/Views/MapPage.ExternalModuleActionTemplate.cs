/*
 * Builds a data template that shows each external module action as a styled button bound to its
 * command, icon and IsEnable flag. Resources are looked up from the page through its parents, then
 * in application resources.
 */
using Lantedor.Mobile.Core.Logging;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class MapPage : ExtendedContentPage
    {
        private DataTemplate CreateExternalModuleActionTemplate()
        {
            return new DataTemplate(() =>
            {
                var button = new Button();
                button.SetBinding(Button.CommandProperty, nameof(IExternalModuleAction.Command));
                // Every button's parameter is the same page-level Data from the PageContextProxy
                // resource, not the bound action item.
                button.SetBinding(Button.CommandParameterProperty,
                    new Binding("Data", source: FindStaticResource("PageContextProxy")));
                // Actions with IsEnable false are hidden rather than shown disabled.
                button.SetBinding(VisualElement.IsVisibleProperty, nameof(IExternalModuleAction.IsEnable));
                button.Style = (Style)FindStaticResource("MapControlStyle");
                button.SetBinding(Button.TextProperty,
                    new Binding(nameof(IExternalModuleAction.Icon),
                        converter: (IValueConverter)FindStaticResource("EnumToIconConverter")));
                return button;
            });
        }

        private object FindStaticResource(string key)
        {
            Element element = this;
            while (element != null)
            {
                // The nearest element holding the key wins, so a page-level key shadows the same
                // key on a parent.
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
                element = element.Parent;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            // Null is returned when no dictionary holds the key.
            return null;
        }
    }
}
