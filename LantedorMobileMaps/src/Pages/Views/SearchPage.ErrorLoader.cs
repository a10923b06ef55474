/*
 * Builds, in code rather than XAML, a list cell that shows one error message beside a warning
 * icon. Each call to LoadDataTemplate returns a new cell, and its label takes its text from the
 * cell's binding context.
 */
using Lantedor.Enums;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class SearchPage : ModalContentPage
    {
        private sealed partial class SearchErrorTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                // The glyph comes from calling the markup extension directly with a null service
                // provider, so IconExtension has to work without one.
                var iconSource = new FontImageSource
                {
                    FontFamily = "GenFont",
                    Glyph = (string)((IMarkupExtension)new IconExtension { Source = Icons.Warning }).ProvideValue(null),
                    Size = 24
                };
                // Dynamic resources rather than fixed colors let the icon and label follow later
                // changes to those resource keys.
                iconSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundDisabledColor");

                var image = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    Source = iconSource
                };

                var label = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // Binding to "." shows the binding context itself, so each item is expected to be
                // the message text.
                label.SetBinding(Label.TextProperty, ".");
                label.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
                label.VerticalOptions = LayoutOptions.Center;

                var layout = new ExtendedStackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(16, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16
                };
                layout.Children.Add(image);
                layout.Children.Add(label);

                var cell = new ExtendedViewCell();
                // Hides the separator line under this row.
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);
                cell.View = layout;
                return cell;
            }
        }
    }
}
