/*
 * Builds in code the list row that the entity browser shows for an area entity. The row is a view
 * cell whose tap runs a page-level command with the row item as parameter. It holds a root grid
 * with a multi-select checkbox on the left and a five-column content grid: icon, name, chevron,
 * separator and Select button. Nearly every value comes from bindings to the row item or to the
 * "PageContextProxy" resource, with converters fetched through GetStaticResource, so those keys
 * must be registered on this control or on the application before the template is built.
 */
using Lantedor.Enums;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BindingMode = Xamarin.Forms.BindingMode;
using Color = Xamarin.Forms.Color;
using DataTrigger = Xamarin.Forms.DataTrigger;
using FontSizeConverter = Xamarin.Forms.FontSizeConverter;
using Image = Xamarin.Forms.Image;
using LineBreakMode = Xamarin.Forms.LineBreakMode;
using MultiBinding = Xamarin.Forms.MultiBinding;
using Thickness = Xamarin.Forms.Thickness;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    public partial class EntityBrowserCtl : ExtendedContentView
    {
        /// <summary>
        /// Each call creates a new, unshared element tree and returns the cell as object; nothing
        /// is cached between calls.
        /// </summary>
        internal object LoadAreaTemplate()
        {
            var viewCell = new ExtendedViewCell();
            // The command lives on the page context reached through PageContextProxy's Data, not
            // on the row item; the "." binding on the next line passes the row item itself as the
            // parameter.
            viewCell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("Data.SelectItemCommand", source: GetStaticResource("PageContextProxy")));
            viewCell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));

            // The Auto column sizes to the checkbox and the Star column gives the content grid all
            // remaining width.
            var rootGrid = new ExtendedGrid
            {
                Margin = new Thickness(0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                }
            };

            // CornerRadius 12.5 is half of the 25-unit width and height, so the box is drawn as a
            // circle.
            var checkBox = new GenCheckBox
            {
                Padding = new Thickness(5, 11, 10, 11),
                CheckmarkIconSize = 14,
                CornerRadius = 12.5f,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25
            };
            // OneWay means the checkbox only reflects IsMultiSelected; toggling goes through
            // CheckBoxTappedCommand with the row item, set up on the next two lines.
            checkBox.SetBinding(GenCheckBox.IsCheckedProperty, new Binding("IsMultiSelected", BindingMode.OneWay));
            checkBox.SetBinding(GenCheckBox.OnTappedCommandProperty, new Binding("Data.CheckBoxTappedCommand", source: GetStaticResource("PageContextProxy")));
            checkBox.SetBinding(GenCheckBox.OnTappedCommandArgumentProperty, new Binding("."));
            // Visibility combines two inputs through MultiBooleanAndConverter: the page's
            // SelectionMode tested against MultiSelection by EnumToBoolConverter, and the row item
            // tested by MultiSelectableConverter against MultiSelectableEntityTypesProxy.
            checkBox.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)GetStaticResource("MultiBooleanAndConverter"),
                Bindings =
                {
                    new Binding("Data.SelectionMode", BindingMode.OneWay, (IValueConverter)GetStaticResource("EnumToBoolConverter"), SelectionModeEnum.MultiSelection, source: GetStaticResource("PageContextProxy")),
                    new Binding(".", converter: (IValueConverter)GetStaticResource("MultiSelectableConverter"), converterParameter: GetStaticResource("MultiSelectableEntityTypesProxy"))
                }
            });
            rootGrid.Children.Add(checkBox);

            var contentGrid = new ExtendedGrid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                }
            };
            // Content columns are 0 icon, 1 name (the only Star column, so it absorbs spare
            // width), 2 chevron, 3 separator and 4 Select button.
            Grid.SetColumn(contentGrid, 1);

            //Icon of Area View Item
            var areaIconSource = new FontImageSource { FontFamily = "GenFont", Glyph = GetGlyph(Icons.Area) };
            // Uses the same converter as the name label's text colour, so icon and name stay the
            // same colour for a given entity.
            areaIconSource.SetBinding(FontImageSource.ColorProperty, new Binding("Entity", converter: (IValueConverter)GetStaticResource("EntityToColorConverter")));
            var areaIcon = new Image
            {
                Margin = new Thickness(0, 0, 4, 0),
                Source = areaIconSource,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24
            };
            Grid.SetColumn(areaIcon, 0);

            var mapIconSource = new FontImageSource { FontFamily = "GenFont", Glyph = GetGlyph(Icons.Map) };
            // The map source needs its own colour binding, because the trigger below replaces the
            // whole Source and the binding on areaIconSource would no longer apply.
            mapIconSource.SetBinding(FontImageSource.ColorProperty, new Binding("Entity", converter: (IValueConverter)GetStaticResource("EntityToColorConverter")));
            // Both conditions must match (HasMap and AllowedSelection equal to AllowMap) for the
            // map glyph to show. When either stops matching, the trigger restores the area glyph.
            areaIcon.Triggers.Add(new MultiTrigger(typeof(Image))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("HasMap"), Value = "True" },
                    new BindingCondition { Binding = new Binding("Data.AllowedSelection", source: GetStaticResource("PageContextProxy")), Value = AllowedSelectionEnum.AllowMap }
                },
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = mapIconSource }
                }
            });
            contentGrid.Children.Add(areaIcon);

            var nameLabel = new ExtendedLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2,
                StyleId = "lblAreaEntityAreaViewList",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Triggers =
                {
                    new DataTrigger(typeof(ExtendedLabel))
                    {
                        // StringLengthGreaterThanConverter receives Entity.Name with parameter
                        // "30". When it yields a value matching "True", the font drops to Micro,
                        // which helps long names fit the two-line limit.
                        Binding = new Binding("Entity.Name", converter: (IValueConverter)GetStaticResource("StringLengthGreaterThanConverter"), converterParameter: "30"),
                        Value = "True",
                        Setters =
                        {
                            new Setter
                            {
                                Property = Label.FontSizeProperty,
                                Value = new FontSizeConverter().ConvertFromInvariantString("Micro")
                            }
                        }
                    }
                }
            };
            Grid.SetColumn(nameLabel, 1);
            // Text comes from the whole Entity via EntityToNameConverter, while the size trigger
            // above looks at Entity.Name directly.
            nameLabel.SetBinding(Label.TextProperty, new Binding("Entity", converter: (IValueConverter)GetStaticResource("EntityToNameConverter")));
            nameLabel.SetBinding(Label.TextColorProperty, new Binding("Entity", converter: (IValueConverter)GetStaticResource("EntityToColorConverter")));
            contentGrid.Children.Add(nameLabel);

            // FontSizeConverter parses "24" into the double 24, which is the glyph size.
            var secondaryIconSource = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = GetGlyph(Icons.ChevronRight),
                Size = (double)new FontSizeConverter().ConvertFromInvariantString("24")
            };
            // A dynamic resource, so the chevron colour follows runtime changes to
            // ForegroundColorSecondary.
            secondaryIconSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColorSecondary");
            var secondaryIcon = new Image
            {
                Margin = new Thickness(4, 0, 12, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = secondaryIconSource
            };
            Grid.SetColumn(secondaryIcon, 2);
            contentGrid.Children.Add(secondaryIcon);

            // A 1-unit-wide vertical line, inset 4 units top and bottom, that divides the chevron
            // from the Select button.
            var separator = new BoxView
            {
                Margin = new Thickness(0, 4),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1
            };
            Grid.SetColumn(separator, 3);
            separator.SetDynamicResource(BoxView.ColorProperty, "ContrastColor20");
            // This four-input MultiBinding is identical to the one on selectButtonGrid, so the
            // separator and button appear and disappear together; a change to one must be copied
            // to the other.
            separator.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)GetStaticResource("EntityAllowedSelectionConverter"),
                Bindings =
                {
                    new Binding("HasMap"),
                    new Binding("Data.AllowedSelection", source: GetStaticResource("PageContextProxy")),
                    new Binding("Data.SelectionMode", source: GetStaticResource("PageContextProxy")),
                    new Binding("Data.SelectedEntityTypes", source: GetStaticResource("PageContextProxy"))
                }
            });
            contentGrid.Children.Add(separator);

            //Select Button
            var selectButtonGrid = new ExtendedGrid
            {
                HorizontalOptions = LayoutOptions.End
            };
            // Placed in the last Auto column, so the grid collapses to no width when hidden.
            Grid.SetColumn(selectButtonGrid, 4);
            selectButtonGrid.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)GetStaticResource("EntityAllowedSelectionConverter"),
                Bindings =
                {
                    new Binding("HasMap"),
                    new Binding("Data.AllowedSelection", source: GetStaticResource("PageContextProxy")),
                    new Binding("Data.SelectionMode", source: GetStaticResource("PageContextProxy")),
                    new Binding("Data.SelectedEntityTypes", source: GetStaticResource("PageContextProxy"))
                }
            });

            // Only iOS gets 16 units of horizontal padding; other platforms use zero.
            var selectButton = new ExtendedButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(16, 0, 16, 0) : new Thickness(0, 0, 0, 0)
            };
            // SelectNewMapCommand on the page context receives the row item, just as the cell and
            // checkbox commands do.
            selectButton.SetBinding(Button.CommandProperty, new Binding("Data.SelectNewMapCommand", source: GetStaticResource("PageContextProxy")));
            selectButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // ResourceExtension with key STE_SELECT is evaluated with no service provider, and the
            // BindingBase it yields is set as the text binding.
            selectButton.SetBinding(Button.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STE_SELECT" }).ProvideValue(null));
            selectButton.SetDynamicResource(Button.TextColorProperty, "Accent");
            selectButtonGrid.Children.Add(selectButton);
            contentGrid.Children.Add(selectButtonGrid);

            rootGrid.Children.Add(contentGrid);
            // The tree is attached to the cell only after every child is added.
            viewCell.View = rootGrid;
            return viewCell;
        }

        /// <summary>
        /// Checks this control's own Resources first, so a local entry shadows an application-wide
        /// one with the same key. It then checks Application.Current.Resources and returns null if
        /// neither holds the key or there is no current application. Parent elements are not
        /// searched.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private static string GetGlyph(Icons icon)
        {
            // IconExtension is evaluated with no service provider and its result is cast to
            // string; the glyph only renders correctly with the GenFont family set by the callers.
            return (string)((IMarkupExtension)new IconExtension { Source = icon }).ProvideValue(null);
        }
    }
}
