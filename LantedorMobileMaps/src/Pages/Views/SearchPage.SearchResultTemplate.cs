/*
 * Builds the row template for a search result list: each row is a cell without a separator,
 * holding a tappable grid with a title line and a horizontal details line of optional details text
 * and an optional distance. A tap runs SelectResultCommand on the Data of the "PageContextProxy"
 * resource, with the row's own item as parameter. Resources are looked up in the page dictionary
 * first, then in the application dictionary.
 */
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class SearchPage : ModalContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateSearchResultTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every row gets its own
            // controls and bindings.
            return new DataTemplate(() =>
            {
                var cell = new ExtendedViewCell();
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

                var grid = new ExtendedGrid
                {
                    BackgroundColor = Color.Transparent,
                    ColumnSpacing = 0d
                };

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The command comes from the proxy resource rather than the row's BindingContext,
                // because a row's context is the result item; "." then passes that item as the
                // parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("Data.SelectResultCommand", source: GetStaticResource("PageContextProxy")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                var content = new ExtendedStackLayout
                {
                    Margin = new Thickness(16d, 0d),
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.Center
                };

                var titleLabel = new ExtendedLabel { LineBreakMode = LineBreakMode.TailTruncation };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Text"));
                // A dynamic resource, so a change of the "ForegroundColor" entry recolors existing
                // rows without rebuilding them.
                titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                content.Children.Add(titleLabel);

                var detailsRow = new ExtendedStackLayout { Orientation = StackOrientation.Horizontal };

                var detailsLabel = new Label
                {
                    FontSize = 10d,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Opacity = 0.5
                };
                // Hidden when Details is null, so the distance label moves to the start of the
                // row.
                detailsLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Details", converter: (IValueConverter)GetStaticResource("IsNotNullToBooleanConverter")));
                detailsLabel.SetBinding(Label.TextProperty, new Binding("Details"));
                detailsLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                detailsRow.Children.Add(detailsLabel);

                var distanceLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 10d, 0d),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                distanceLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Distance", converter: (IValueConverter)GetStaticResource("IsNotNullToBooleanConverter")));
                // The converter runs before stringFormat, so a converted value X is shown as
                // "(X)".
                distanceLabel.SetBinding(Label.TextProperty,
                    new Binding("Distance", converter: (IValueConverter)GetStaticResource("DistanceConverter"), stringFormat: "({0})"));
                distanceLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundDisabledColor");
                detailsRow.Children.Add(distanceLabel);

                content.Children.Add(detailsRow);
                grid.Children.Add(content);
                cell.View = grid;
                return cell;
            });
        }

        /// <summary>
        /// Returns null when neither dictionary has the key; callers cast with "as"-free casts, and
        /// a null cast to IValueConverter leaves that binding with no converter.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The null-conditional guards the case where no Application instance exists yet.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
