/*
 * Builds the data template that draws each side-menu option as a tappable two-column grid, with
 * the option's title on the left and a count badge on the right. The template's factory looks up
 * the tap command, label style and converters through FindResource each time it creates a row.
 * That helper checks the page's resources first and then the application's resources. The tap
 * passes the row's own bound item to the command, so the handler knows which option was chosen.
 */
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Menu.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuPage : UI.Core.Components.ExtendedContentPage
    {
        private DataTemplate CreateSideMenuOptionTemplate()
        {
            // The lambda runs once per displayed item, so every named resource must be resolvable
            // when rows are created, not when the template is built.
            return new DataTemplate(() =>
            {
                var grid = new ExtendedGrid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The command is read from the proxy resource because each row's binding context
                // is the option item, which carries no command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("Data.SelectItemOptionCommand", source: FindResource("PageContextProxy")));
                // The "." path passes the tapped option itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // The star column takes all remaining width for the title, and the auto column is
                // only as wide as the badge.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var title = new ExtendedLabel
                {
                    Margin = new Thickness(0, 16, 16, 12),
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)FindResource("LabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                title.SetBinding(Label.TextProperty, nameof(SideMenuOption.Title));
                grid.Children.Add(title);

                var badge = new BadgeView
                {
                    Margin = new Thickness(0, 0, 26, 0),
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(badge, 0);
                Grid.SetColumn(badge, 1);
                // A dynamic resource keeps the badge colour in step with later changes to
                // "ErrorColor".
                badge.SetDynamicResource(BadgeView.BadgeColorProperty, "ErrorColor");
                // Both badge bindings read ItemCount, and the converters decide visibility and
                // text separately.
                badge.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(nameof(SideMenuOption.ItemCount),
                        converter: (IValueConverter)FindResource("CountToVisibleConverter")));
                badge.SetBinding(BadgeView.TextProperty,
                    new Binding(nameof(SideMenuOption.ItemCount),
                        converter: (IValueConverter)FindResource("ItemCountToStringConverter")));
                grid.Children.Add(badge);

                return grid;
            });
        }

        /// <summary>
        /// Page resources win over application resources with the same key, and a key found in
        /// neither returns null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            var applicationResources = Xamarin.Forms.Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            return null;
        }
    }
}
