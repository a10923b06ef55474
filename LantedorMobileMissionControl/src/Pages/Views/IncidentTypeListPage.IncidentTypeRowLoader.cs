/*
 * Builds in code the row template for a list of incident types: each row is a tappable cell with
 * an icon and a name. Tapping runs a command taken from a page-context proxy resource, with the
 * row's item as the parameter. Resources are looked up on the page first, then on the application.
 */
namespace Lantedor.Mobile.MissionControl.Pages.Views {
    using Lantedor.Mobile.UI.Core.Components;
    using Xamarin.Forms;

    public partial class IncidentTypeListPage : ExtendedContentPage {

        private object LoadDataTemplate() {
            var cell = new ExtendedViewCell();
            // The command is bound to the proxy's Data rather than to the row's own binding
            // context, and the "." binding passes the whole row item as the parameter.
            cell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("Data.ChooseIncidentTypeCommand", source: FindPageResource("PageContextProxy")));
            cell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));

            var layout = new ExtendedStackLayout {
                Padding = new Thickness(16.0, 2.0),
                HeightRequest = 30.0,
                Orientation = StackOrientation.Horizontal
            };

            var image = new Image {
                Margin = new Thickness(6.0, 0.0, 4.0, 0.0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 24.0,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24.0
            };
            // If the converter resource is missing, the as cast gives null and the binding runs
            // without a converter.
            image.SetBinding(Image.SourceProperty, new Binding("Icon", converter: FindPageResource("IconToImageConverter") as IValueConverter));
            layout.Children.Add(image);

            var label = new ExtendedLabel {
                Margin = new Thickness(6.0, 0.0, 0.0, 0.0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, new Binding("Name"));
            // This is a dynamic resource, so the colour follows later changes to
            // "ForegroundColor".
            label.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            layout.Children.Add(label);

            cell.View = layout;
            return cell;
        }

        /// <summary>
        /// A page resource wins over an application resource with the same key, and null comes back
        /// when neither holds the key.
        /// </summary>
        private object FindPageResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }
    }
}
