/*
 * Builds, in code, the visual tree for one side menu option: a tappable grid holding an icon and a
 * title label, bound to the option item. LoadDataTemplate creates the grid, the tap handler, the
 * icon with its highlight trigger, and the label. It looks up converters, styles and the page
 * proxy by key through FindResource. FindResource searches parentValues in order, then the
 * application resources, so parentValues should be set before LoadDataTemplate runs if page-level
 * keys are needed.
 */
using Xamarin.Forms;
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.Application.Pages.Menu.Views
{
    public partial class SideMenuPage : ExtendedContentPage
    {
        private sealed partial class SideMenuOptionTemplateLoader
        {
            /// <summary>
            /// Elements searched in array order by FindResource, where the first one holding the
            /// key wins; when null, only application resources are searched.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var grid = new ExtendedGrid
                {
                    BackgroundColor = Color.Transparent,
                    ColumnSpacing = 0d,
                    RowSpacing = 0d
                };
                // Column 1 is star-sized, so the title takes all width left between the auto-sized
                // icon column and the two trailing auto columns; only row 0 and columns 0 and 1
                // are filled here.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The command comes from the page's view model through the PageContextProxy
                // resource, because the row's own binding context is the option item; binding "."
                // passes that item as the command parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Data.SelectItemFunctionCommand", source: FindResource("PageContextProxy")));
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tapGestureRecognizer.NumberOfTapsRequired = 1;
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                var icon = new Image
                {
                    Margin = new Thickness(24d, 16d, 12d, 16d),
                    HeightRequest = 24d,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24d
                };
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 0);

                var iconSource = new FontImageSource { FontFamily = "GenFont" };
                // The glyph is derived from Icon through IconConverter, and the colour follows the
                // ForegroundColor dynamic resource, so theme changes repaint it.
                iconSource.SetBinding(FontImageSource.GlyphProperty, new Binding("Icon", BindingMode.TwoWay, (IValueConverter)FindResource("IconConverter")));
                iconSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");
                icon.Source = iconSource;

                // Value "True" is matched against IsHighlighted; while it matches, Source is
                // replaced by a second FontImageSource with the same glyph in ErrorColor, and the
                // original source returns when it stops matching.
                var highlightTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsHighlighted"),
                    Value = "True"
                };
                var highlightedSource = new FontImageSource { FontFamily = "GenFont" };
                highlightedSource.SetBinding(FontImageSource.GlyphProperty, new Binding("Icon", BindingMode.TwoWay, (IValueConverter)FindResource("IconConverter")));
                highlightedSource.SetDynamicResource(FontImageSource.ColorProperty, "ErrorColor");
                highlightTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = highlightedSource });
                icon.Triggers.Add(highlightTrigger);
                grid.Children.Add(icon);

                var titleLabel = new ExtendedLabel
                {
                    Margin = new Thickness(0d, 10d),
                    FontSize = 16d,
                    Style = (Style)FindResource("LabelStyle"),
                    StyleId = "lblSideNavigationSideMenuPage"
                };
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(titleLabel);

                return grid;
            }

            /// <summary>
            /// Returns the first match for key, or null when neither parentValues nor the
            /// application holds it.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }

                if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out object applicationValue))
                {
                    return applicationValue;
                }

                // Callers cast this result directly, so a missing key leaves a null style,
                // converter or binding source rather than throwing here.
                return null;
            }
        }
    }
}
