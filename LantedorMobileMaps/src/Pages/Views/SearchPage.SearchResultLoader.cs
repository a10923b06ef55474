/*
 * Builds, in code, the list cell for one search result: a grid with an icon or image on the left,
 * a title and details text in the middle, and a distance on the right. Every binding path is read
 * from the result item bound to the cell, except the tap command, which is reached through the
 * PageContextProxy resource. Converters and that proxy come from FindStaticResource, which
 * searches parentValues in order and then the application resources, throwing when no key matches.
 * Data triggers shrink long text, and they let the title fill both rows when the result has no
 * details.
 */
using System.Collections.Generic;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Logging;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Controls;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ExtendedViewCell = Lantedor.Mobile.UI.Core.Components.ExtendedViewCell;
using ExtendedGrid = Lantedor.Mobile.UI.Core.Components.ExtendedGrid;
using ExtendedLabel = Lantedor.Mobile.UI.Core.Components.ExtendedLabel;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class SearchPage : ModalContentPage
    {
        private sealed partial class SearchResultTemplateLoader
        {
            /// <summary>
            /// Each call creates a new cell and view tree. All resource lookups run during the
            /// call, so a missing key throws KeyNotFoundException here, not later when items are
            /// bound.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ExtendedViewCell();
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

                var grid = new ExtendedGrid
                {
                    BackgroundColor = Color.Transparent,
                    ColumnSpacing = 0d,
                    RowSpacing = 0d
                };

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The cell's binding context is the result item, not the page view model, so the
                // command is read as Data.SelectResultCommand from the PageContextProxy resource.
                // The "." parameter binding passes the tapped item itself to that command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("Data.SelectResultCommand", source: FindStaticResource("PageContextProxy")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                // Column 0 is sized to the icon or image, column 1 takes the remaining width for
                // the texts, and column 2 is sized to the distance. The two Star rows split the
                // height equally between title and details.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // Icon glyph
                var iconSource = new FontImageSource { FontFamily = "GenFont" };
                // The glyph is the item's Icon value passed through IconConverter. The colour is a
                // dynamic resource, so it follows later changes to ForegroundColor.
                iconSource.SetBinding(FontImageSource.GlyphProperty,
                    new Binding("Icon", converter: (IValueConverter)FindStaticResource("IconConverter")));
                iconSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");

                var iconImage = new Image
                {
                    Margin = new Thickness(16d, 0d),
                    HeightRequest = 24d,
                    WidthRequest = 24d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Source = iconSource
                };
                // The icon and the result image both sit in column 0 and span both rows. Each one
                // is shown only when its own bound value is non-null.
                Grid.SetRowSpan(iconImage, 2);
                iconImage.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Icon", converter: (IValueConverter)FindStaticResource("IsNotNullToBooleanConverter")));
                grid.Children.Add(iconImage);

                // Result image
                var resultImage = new Image
                {
                    Margin = new Thickness(16d, 0d),
                    HeightRequest = 24d,
                    WidthRequest = 24d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRowSpan(resultImage, 2);
                resultImage.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Image", converter: (IValueConverter)FindStaticResource("IsNotNullToBooleanConverter")));
                resultImage.SetBinding(Image.SourceProperty, new Binding("Image"));
                grid.Children.Add(resultImage);

                // Title
                var titleLabel = new ExtendedLabel
                {
                    Margin = new Thickness(8d, 0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(ExtendedLabel)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 2,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Text"));
                titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");

                // When StringLengthGreaterThanConverter reports that Text is longer than the "30"
                // parameter, the font drops from the Small to the Micro named size. A 31-character
                // title is shrunk; a 30-character one keeps Small.
                var longTitleTrigger = new DataTrigger(typeof(ExtendedLabel))
                {
                    Binding = new Binding("Text",
                        converter: (IValueConverter)FindStaticResource("StringLengthGreaterThanConverter"),
                        converterParameter: "30"),
                    Value = "True"
                };
                longTitleTrigger.Setters.Add(new Setter
                {
                    Property = Label.FontSizeProperty,
                    Value = Device.GetNamedSize(NamedSize.Micro, typeof(ExtendedLabel))
                });
                titleLabel.Triggers.Add(longTitleTrigger);

                // The row span is set through a style rather than directly on the label. A locally
                // set value would take precedence over the style trigger and stop it from
                // applying. The base setter gives a span of 1. When Details is empty, the trigger
                // raises it to 2, so the title is centred across the full cell height.
                var titleStyle = new Style(typeof(ExtendedLabel));
                var noDetailsTrigger = new DataTrigger(typeof(ExtendedLabel))
                {
                    Binding = new Binding("Details",
                        converter: (IValueConverter)FindStaticResource("IsStringNotEmptyToBooleanConverter")),
                    Value = "False"
                };
                noDetailsTrigger.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 2 });
                titleStyle.Triggers.Add(noDetailsTrigger);
                titleStyle.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 1 });
                titleLabel.Style = titleStyle;
                grid.Children.Add(titleLabel);

                // Details
                var detailsLabel = new ExtendedLabel
                {
                    Margin = new Thickness(8d, 0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(ExtendedLabel)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 2,
                    Opacity = 0.5,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Details sits under the title in the middle column and is hidden when Details is
                // empty. It is drawn at half opacity. Past 30 characters it uses a fixed size of 8
                // instead of a named size.
                Grid.SetRow(detailsLabel, 1);
                Grid.SetColumn(detailsLabel, 1);
                detailsLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Details", converter: (IValueConverter)FindStaticResource("IsStringNotEmptyToBooleanConverter")));
                detailsLabel.SetBinding(Label.TextProperty, new Binding("Details"));
                detailsLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");

                var longDetailsTrigger = new DataTrigger(typeof(ExtendedLabel))
                {
                    Binding = new Binding("Details",
                        converter: (IValueConverter)FindStaticResource("StringLengthGreaterThanConverter"),
                        converterParameter: "30"),
                    Value = "True"
                };
                longDetailsTrigger.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 8d });
                detailsLabel.Triggers.Add(longDetailsTrigger);
                grid.Children.Add(detailsLabel);

                // Distance
                var distanceLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 8d, 0d),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRowSpan(distanceLabel, 2);
                Grid.SetColumn(distanceLabel, 2);
                distanceLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Distance", converter: (IValueConverter)FindStaticResource("IsNotNullToBooleanConverter")));
                // The Distance value is first converted by DistanceConverter, then formatted with
                // "({0:2})" so it appears in parentheses. The label is hidden when Distance is
                // null.
                distanceLabel.SetBinding(Label.TextProperty,
                    new Binding("Distance",
                        converter: (IValueConverter)FindStaticResource("DistanceConverter"),
                        stringFormat: "({0:2})"));
                // The distance uses ForegroundDisabledColor to set it apart from the title and
                // details.
                distanceLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundDisabledColor");
                grid.Children.Add(distanceLabel);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Resolves a resource key the way a XAML StaticResource would. parentValues is walked
            /// in order, and the first VisualElement whose Resources contains the key wins; entries
            /// that are not VisualElements are skipped. For example, if a page and the application
            /// both define IconConverter, the page's instance is returned.
            /// </summary>
            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                // Application resources are searched only after no parent matched or when
                // parentValues is null. The null-conditional check covers the case where no
                // Application.Current exists yet.
                if (Application.Current?.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                // Failing loudly here makes a misspelled or missing key surface when the template
                // is built, rather than as a binding that silently shows nothing.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
