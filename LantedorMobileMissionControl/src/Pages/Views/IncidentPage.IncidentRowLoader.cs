/*
 * Builds, in code, the visual tree for one incident row: a view cell whose root grid stacks a
 * selection overlay, a bottom divider and a three-row, four-column details grid in one shared
 * cell. Each text, colour and icon is bound by property path to the row's binding context, mostly
 * through nameof on IncidentItem properties. Converters are fetched by key through
 * FindStaticResource, which searches the elements in parentValues before the application
 * resources. Theme colours are attached as dynamic resources, so they follow later changes to
 * those resource keys.
 */
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentPage : ExtendedContentPage
    {
        private sealed partial class IncidentRowTemplateLoader
        {
            /// <summary>
            /// Builds a complete, independent element tree on every call and returns it as object,
            /// so each row gets its own cell. No data is read here; every value arrives later
            /// through bindings once the cell's BindingContext is set.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ExtendedViewCell result;
                ExtendedGrid root;
                ExtendedGrid selectionGrid;
                ExtendedGrid titleGrid;
                BoxView divider;
                BoxView colorRect;
                MultiBinding temporaryBinding;
                ExtendedLabel labelLabelTitle;
                ExtendedLabel labelLabelPriority;
                Button buttonIconPriority;
                ExtendedCachedImage imageIconPriority;
                ExtendedLabel labelLabelOwner;
                Image imageIconOwner;
                FontImageSource ownerIconSource;
                ExtendedLabel labelLabelOperator;
                ExtendedLabel labelLabelLocation;
                ExtendedLabel labelLabelState;

                {
                    // Root Grid
                    result = new ExtendedViewCell
                    {
                        ShowSeparator = true
                    };
                    // Gives each created cell a fresh name scope, so any name lookups stay within
                    // this one row rather than being shared across rows.
                    NameScope.SetNameScope(result, new NameScope());
                    // A dynamic resource rather than a fixed colour, so the row background changes
                    // when the "NavigationBackgroundColor" entry is replaced at runtime.
                    result.SetDynamicResource(ExtendedViewCell.BackgroundColorProperty, "NavigationBackgroundColor");
                    root = new ExtendedGrid();
                    result.View = root;

                    // Selection Overlay
                    selectionGrid = new ExtendedGrid
                    {
                        Opacity = 0.3
                    };
                    // The overlay exists in every row but is shown only while the bound IsSelected
                    // is true; at opacity 0.3 it tints the row instead of hiding it.
                    selectionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding { Mode = BindingMode.OneWay, Path = nameof(IncidentItem.IsSelected) });
                    selectionGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "Accent");
                    // Children of one grid cell draw in the order they are added, so the overlay
                    // goes in first and sits beneath the divider and the details grid added later.
                    root.Children.Add(selectionGrid);

                    // Title Grid
                    titleGrid = new ExtendedGrid
                    {
                        Padding = new Thickness(8),
                        BackgroundColor = Color.Transparent,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        }
                    };

                    // Divider
                    divider = new BoxView
                    {
                        VerticalOptions = LayoutOptions.End,
                        HeightRequest = 1.0
                    };
                    // The divider is 1 unit high and aligned to the end of the root grid, so it
                    // lies along the bottom edge of the row, above the overlay but below the
                    // details grid.
                    divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparatorColor");
                    root.Children.Add(divider);

                    // Colored Rect
                    colorRect = new BoxView
                    {
                        Margin = new Thickness(0, 0, 4, 0),
                        WidthRequest = 5.0,
                        HeightRequest = 16.0,
                        CornerRadius = new CornerRadius(3),
                        VerticalOptions = LayoutOptions.Center
                    };
                    // Details grid columns: 0 holds only this colour bar, 1 holds the 16-unit
                    // icons, 2 is the star column that takes the remaining width for the main
                    // text, and 3 holds the end-aligned labels. No row is set, so the bar stays in
                    // row 0 and spans just that row.
                    Grid.SetColumn(colorRect, 0);
                    Grid.SetRowSpan(colorRect, 1);
                    // No converter, so the bound Color value is applied to the bar as it is.
                    colorRect.SetBinding(BoxView.ColorProperty, new Binding { Path = nameof(IncidentItem.Color) });
                    titleGrid.Children.Add(colorRect);

                    // Image
                    imageIconPriority = new ExtendedCachedImage
                    {
                        WidthRequest = 16.0,
                        HeightRequest = 16.0,
                        BitmapOptimizations = true,
                        DownsampleToViewSize = true,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Aspect = Aspect.AspectFit
                    };
                    Grid.SetRow(imageIconPriority, 0);
                    Grid.SetColumn(imageIconPriority, 1);
                    // Bound through FFImageLoading's CachedImage source property; with
                    // DownsampleToViewSize the image is decoded at about the 16 by 16 size
                    // requested rather than at full resolution.
                    imageIconPriority.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Path = nameof(IncidentItem.IncidentTypeIconSource) });
                    titleGrid.Children.Add(imageIconPriority);

                    // Title Label
                    labelLabelTitle = new ExtendedLabel
                    {
                        LineBreakMode = LineBreakMode.TailTruncation,
                        FontSize = 16,
                        MaxLines = 2,
                        VerticalOptions = LayoutOptions.Center,
                        Triggers =
                        {
                            new DataTrigger(typeof (ExtendedLabel))
                            {
                                // The path is the literal "Name", so renaming that property on the
                                // context type would not be caught at compile time, unlike the
                                // nameof paths.
                                Binding = new Binding
                                {
                                    Path = "Name",
                                    Converter = FindStaticResource("StringLengthGreaterThanConverter") as IValueConverter,
                                    ConverterParameter = "50"
                                },
                                Value = "True",
                                Setters =
                                {
                                    new Setter
                                    {
                                        // While the converter's result matches "True" (parameter
                                        // "50"), this setter replaces the fixed FontSize of 16
                                        // with the named "Micro" size; when the condition stops
                                        // holding, the trigger restores 16.
                                        Property = Label.FontSizeProperty,
                                        Value = new FontSizeConverter().ConvertFromInvariantString("Micro")
                                    }
                                }
                            }
                        }
                    };
                    Grid.SetColumn(labelLabelTitle, 2);
                    Grid.SetRow(labelLabelTitle, 0);
                    labelLabelTitle.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                    // Joins two values into one string; for Name "Pump failure" and DisplayId 42
                    // the label reads "Pump failure (#42)". Like "Name", "DisplayId" is a literal
                    // path.
                    temporaryBinding = new MultiBinding
                    {
                        StringFormat = "{0} (#{1})",
                        Bindings =
                        {
                            new Binding { Path = "Name" },
                            new Binding { Path = "DisplayId" }
                        }
                    };
                    // Truncation at the tail and a limit of two lines keep a long title from
                    // growing the row past two lines.
                    labelLabelTitle.SetBinding(Label.TextProperty, temporaryBinding);
                    titleGrid.Children.Add(labelLabelTitle);

                    // Trigger Time
                    labelLabelPriority = new ExtendedLabel
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = 13,
                        MaxLines = 1,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.End
                    };
                    Grid.SetColumn(labelLabelPriority, 3);
                    Grid.SetRow(labelLabelPriority, 0);
                    // Despite its name, labelLabelPriority shows TriggerTime as formatted by
                    // "SmartTimeConverter", end-aligned in the top right cell.
                    labelLabelPriority.SetBinding(Label.TextProperty, new Binding
                    {
                        Path = nameof(IncidentItem.TriggerTime),
                        Converter = FindStaticResource("SmartTimeConverter") as IValueConverter
                    });
                    labelLabelPriority.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                    titleGrid.Children.Add(labelLabelPriority);

                    // Button Location
                    buttonIconPriority = new Button
                    {
                        Margin = new Thickness(0),
                        Padding = new Thickness(0),
                        BackgroundColor = Color.Transparent,
                        FontSize = 16,
                        HeightRequest = 16.0,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 16.0
                    };
                    Grid.SetRow(buttonIconPriority, 1);
                    Grid.SetColumn(buttonIconPriority, 1);
                    // Text and text colour both come from LocationEntity through separate
                    // converters, so a change to that one property updates both at once.
                    buttonIconPriority.SetBinding(Button.TextProperty, new Binding
                    {
                        Path = nameof(IncidentItem.LocationEntity),
                        Converter = FindStaticResource("EntityToIconConverter") as IValueConverter
                    });
                    // If a key is not found, FindStaticResource returns null, the cast leaves
                    // Converter null, and the binding then applies the raw LocationEntity value to
                    // the property.
                    buttonIconPriority.SetBinding(Button.TextColorProperty, new Binding
                    {
                        Path = nameof(IncidentItem.LocationEntity),
                        Converter = FindStaticResource("EntityToColorConverter") as IValueConverter
                    });
                    titleGrid.Children.Add(buttonIconPriority);

                    // Label Location
                    labelLabelLocation = new ExtendedLabel
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = 13,
                        MaxLines = 1,
                        VerticalOptions = LayoutOptions.Center
                    };
                    Grid.SetColumn(labelLabelLocation, 2);
                    Grid.SetRow(labelLabelLocation, 1);
                    // The location name takes the star column of row 1, beside the location button
                    // in column 1.
                    labelLabelLocation.SetBinding(Label.TextProperty, new Binding
                    {
                        Path = nameof(IncidentItem.LocationEntity),
                        Converter = FindStaticResource("EntityToNameConverter") as IValueConverter
                    });
                    labelLabelLocation.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
                    titleGrid.Children.Add(labelLabelLocation);

                    // Image Owner
                    ownerIconSource = new FontImageSource
                    {
                        FontFamily = "GenFont",
                        Glyph = (string)((IMarkupExtension)new Lantedor.Mobile.Windows.Controls.IconExtension
                        {
                            // The glyph is resolved once while the template is built, not bound,
                            // so every row shows the same owner icon; only its visibility varies.
                            Source = Lantedor.Enums.Icons.person_in_override
                        }).ProvideValue(null),
                        Size = 16
                    };
                    // The icon colour is set on the FontImageSource itself, since the glyph's
                    // colour comes from the source and not from the Image.
                    ownerIconSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColorSecondary");
                    imageIconOwner = new Image
                    {
                        Aspect = Aspect.AspectFit,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Source = ownerIconSource
                    };
                    Grid.SetRow(imageIconOwner, 2);
                    Grid.SetColumn(imageIconOwner, 1);
                    // The owner icon is hidden by its converter when OwnerName gives false, while
                    // labelLabelOwner in the same row stays visible and simply shows whatever
                    // OwnerName holds.
                    imageIconOwner.SetBinding(VisualElement.IsVisibleProperty, new Binding
                    {
                        Path = nameof(IncidentItem.OwnerName),
                        Converter = FindStaticResource("IsStringNotEmptyToBooleanConverter") as IValueConverter
                    });
                    titleGrid.Children.Add(imageIconOwner);

                    // Label Priority
                    labelLabelOperator = new ExtendedLabel
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = 13,
                        MaxLines = 1,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.End
                    };
                    Grid.SetColumn(labelLabelOperator, 3);
                    Grid.SetRow(labelLabelOperator, 1);
                    // Despite its name, labelLabelOperator shows PriorityName, end-aligned in row
                    // 1, column 3.
                    labelLabelOperator.SetBinding(Label.TextProperty, new Binding { Path = nameof(IncidentItem.PriorityName) });
                    labelLabelOperator.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
                    titleGrid.Children.Add(labelLabelOperator);

                    // Label Owner
                    labelLabelOwner = new ExtendedLabel
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = 13,
                        MaxLines = 1,
                        VerticalOptions = LayoutOptions.Center
                    };
                    Grid.SetColumn(labelLabelOwner, 2);
                    Grid.SetRow(labelLabelOwner, 2);
                    labelLabelOwner.SetBinding(Label.TextProperty, new Binding { Path = nameof(IncidentItem.OwnerName) });
                    labelLabelOwner.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
                    titleGrid.Children.Add(labelLabelOwner);

                    // Label State
                    labelLabelState = new ExtendedLabel
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = 13,
                        MaxLines = 1,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.End
                    };
                    Grid.SetColumn(labelLabelState, 3);
                    Grid.SetRow(labelLabelState, 2);
                    // StateName fills the last cell, row 2, column 3, end-aligned under the
                    // priority name.
                    labelLabelState.SetBinding(Label.TextProperty, new Binding { Path = nameof(IncidentItem.StateName) });
                    labelLabelState.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
                    titleGrid.Children.Add(labelLabelState);

                    // The details grid is added last so it draws above the overlay and divider;
                    // its transparent background lets the selection tint show through.
                    root.Children.Add(titleGrid);
                }
                // Nothing is cached; a caller that needs another row calls LoadDataTemplate again
                // and gets a new cell.
                return result;
            }

            /// <summary>
            /// Looks a resource up by key, trying each element in parentValues in order and then
            /// the application's resources, and returns null when neither has it.
            /// </summary>
            private object FindStaticResource(string key)
            {
                // A null parentValues skips straight to the application resources rather than
                // failing.
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // Entries that are not VisualElement are passed over, and the first
                        // element whose Resources has the key wins, so an earlier parent shadows a
                        // later one and the application.
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }
                // Application.Current is checked for null so the lookup still returns normally
                // when no application instance exists.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
                {
                    return applicationValue;
                }
                // Null here makes every "as IValueConverter" cast above yield null, leaving those
                // bindings without a converter.
                return null;
            }
        }
    }
}
