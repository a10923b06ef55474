/*
 * Builds the visual template for a map marker: a small shadowed frame that shows the templated
 * control's content and hides itself unless the map is loaded and the drawer is closed.
 */
using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class MapPage : ExtendedContentPage
    {
        private object LoadDataTemplate()
        {
            var frame = new Frame
            {
                Padding = 5,
                HeightRequest = 27,
                WidthRequest = 27
            };
            // The shadow effect reads these attached values: black, offset 2 right and 2 down,
            // blur radius 5.
            frame.SetValue(ShadowEffect.ColorProperty, Color.Black);
            frame.SetValue(ShadowEffect.DistanceXProperty, 2d);
            frame.SetValue(ShadowEffect.DistanceYProperty, 2d);
            frame.SetValue(ShadowEffect.HasShadowProperty, true);
            frame.SetValue(ShadowEffect.RadiusProperty, 5d);
            // A dynamic resource, so a change to this resource key later updates the frame's
            // colour.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColorIcon");
            // Rebinds the frame to the proxy's Data, so the paths below resolve against that
            // object rather than the inherited context.
            frame.SetBinding(BindingContextProperty, new Binding("Data", source: Resources["PageContextProxy"]));
            // Both values must be true: the map is loaded, and the inverted Drawer.IsShown is
            // true, meaning the drawer is hidden.
            frame.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter) Resources["MultiBooleanAndConverter"],
                Bindings =
                {
                    new Binding("IsMapLoaded"),
                    new Binding
                    {
                        Converter =
                            (IValueConverter) Resources[
                                "NotConverter"],
                        Path = "Drawer.IsShown"
                    }
                }
            });

            var content = new ExtendedContentView();
            // The TemplateBinding takes Content from the templated parent, so the frame wraps
            // whatever content that control supplies.
            content.SetBinding(ContentView.ContentProperty, new TemplateBinding("Content"));
            frame.Content = content;
            return frame;
        }
    }
}
