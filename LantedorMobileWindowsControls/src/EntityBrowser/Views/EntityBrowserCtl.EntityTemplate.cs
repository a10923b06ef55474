/*
 * Builds the row template for the entity browser list. Each row is a tappable cell laid out as a
 * two-column grid, with a multi-select checkbox on the left and an icon plus a name on the right.
 * The tap command, the selection mode and the converters are looked up through GetResource, which
 * checks this control's own resources before the application's. The icon glyph, the colours and
 * the name text all come from converters applied to the row's Entity, and the row's IsSelected
 * value switches the background through data triggers.
 */
using System.Collections.Generic;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    public partial class EntityBrowserCtl : ExtendedContentView
    {
        /// <summary>
        /// A key defined on this control wins; otherwise the application-wide dictionary is read
        /// with its indexer and no existence check.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every row gets its own
        /// cell, grid and bindings, and the GetResource lookups happen at that point rather than
        /// when the template object is built.
        /// </summary>
        private DataTemplate LoadEntityTemplate()
        {
            var dataTemplate = new DataTemplate(() =>
            {
                var viewCell = new ExtendedViewCell()
                {
                    StyleId = "viewCell",
                };
                // The command is taken from the page context proxy's Data, not from the row's
                // binding context (which is the row item). The next binding, ".", passes that row
                // item as the command parameter.
                viewCell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("Data.SelectItemCommand", source: GetResource("PageContextProxy")));
                viewCell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));
 
                var grid = new ExtendedGrid()
                {
                    Margin = new Thickness(0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition
                        {
                            // The Auto column sizes itself to the checkbox, and the Star column
                            // gives all remaining width to the icon and name.
                            Width = new GridLength(1, GridUnitType.Auto)
                        },
                        new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        },
                    },
                    Triggers =
                    {
                        new DataTrigger(typeof(Grid))
                        {
                            // A trigger is paired with each state so that a row which becomes
                            // deselected has its background reset to transparent instead of
                            // keeping the accent colour.
                            Binding = new Binding("IsSelected"),
                            Value = "True",
                            Setters =
                            {
                                new Setter {
                                    Property = VisualElement.BackgroundColorProperty,
                                    Value = new OnPlatform<Color>
                                    {
                                    Platforms =
                                           {
                                               new On{
                                                  // Only iOS and Android entries exist, so on any
                                                  // other runtime platform neither entry matches and
                                                  // the setter receives the OnPlatform default rather
                                                  // than Accent.
                                                  Platform = new List<string> { Device.iOS },
                                                  Value = Application.Current.Resources["Accent"]
                                               },
                                               new On{
                                                  Platform = new List<string> { Device.Android },
                                                  Value = Application.Current.Resources["Accent"]
                                               }
                                           }
                                        }
                                }
                            }
                        },
                        new DataTrigger(typeof(Grid))
                        {
                            Binding = new Binding("IsSelected"),
                            Value = "False",
                            Setters =
                            {
                                new Setter {
                                    Property = VisualElement.BackgroundColorProperty,
                                    Value = new OnPlatform<Color>
                                    {
                                    Platforms =
                                           {
                                               new On{
                                                  Platform = new List<string> { Device.iOS },
                                                  Value = Color.Transparent
                                               },
                                               new On{
                                                  Platform = new List<string> { Device.Android },
                                                  Value = Color.Transparent
                                               }
                                           }
                                        }
                                }
                            }
                        },
                    }
                };
 
                // The corner radius of 12.5 is half of the 25 by 25 size, which draws the checkbox
                // as a circle.
                var checkbox = new GenCheckBox
                {
                    Margin = new Thickness(5, 5, 10, 5),
                    CheckmarkIconSize = 14,
                    CornerRadius = 12.5f,
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 25,
                };
                // TwoWay means ticking the box writes back to the row item's IsMultiSelected.
                checkbox.SetBinding(GenCheckBox.IsCheckedProperty, new Binding("IsMultiSelected", BindingMode.TwoWay));
                // MultiBooleanAndConverter combines two inputs. The first is the page's
                // SelectionMode passed through EnumToBoolConverter with MultiSelection as the
                // parameter. The second is the row item passed through MultiSelectableConverter
                // with the MultiSelectableEntityTypesProxy resource as its parameter.
                checkbox.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
                {
                    Converter = (IMultiValueConverter)GetResource("MultiBooleanAndConverter"),
                    Bindings = {
                        new Binding("Data.SelectionMode", BindingMode.TwoWay, (IValueConverter)GetResource("EnumToBoolConverter"), SelectionModeEnum.MultiSelection, source: GetResource("PageContextProxy")),
                        new Binding(".", converter: (IValueConverter)GetResource("MultiSelectableConverter"), converterParameter: GetResource("MultiSelectableEntityTypesProxy")),
                    }
                });
 
                grid.Children.Add(checkbox);
 
                var expandableStackLayout = new ExtendedStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                // Only this child gets a column set; the checkbox stays in the default column 0.
                Grid.SetColumn(expandableStackLayout, 1);
 
                var iconSource = new FontImageSource
                {
                    FontFamily = "GenFont",
                };
                // The glyph is drawn with the GenFont font family. Its colour comes from the same
                // EntityToColorConverter that colours the name text further down, so the icon and
                // the label share a colour.
                iconSource.SetBinding(FontImageSource.GlyphProperty, new Binding("Entity", converter: (IValueConverter)GetResource("EntityToIconConverter")));
                iconSource.SetBinding(FontImageSource.ColorProperty, new Binding("Entity", converter: (IValueConverter)GetResource("EntityToColorConverter")));

                var imgIcon = new Image
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24,
                    HeightRequest = 24,
                    Aspect = Aspect.AspectFit,
                    Source = iconSource,
                    Margin = new Thickness(0, 0, 4, 0),
                };
                expandableStackLayout.Children.Add(imgIcon);
 
                var lblName = new ExtendedLabel
                {
                    StyleId = "lblEntityAreaViewList",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 2,
                    Triggers =
                    {
                        new DataTrigger(typeof(ExtendedLabel))
                        {
                            // When StringLengthGreaterThanConverter returns True for Entity.Name
                            // with the parameter "30", the font drops to the platform's Micro
                            // size. Combined with word wrap and MaxLines 2, this lets a longer
                            // name show more of its text within two lines.
                            Binding = new Binding("Entity.Name", converter: (IValueConverter)GetResource("StringLengthGreaterThanConverter"), converterParameter: "30"),
                            Value = "True",
                            Setters =
                            {
                                new Setter
                                {
                                    Property = Label.FontSizeProperty,
                                    Value = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                                },
                            },
                        },
                    }
                };
                // The displayed text comes from EntityToNameConverter applied to the whole Entity,
                // while the size trigger above measures Entity.Name directly.
                lblName.SetBinding(Label.TextProperty, new Binding("Entity", converter: (IValueConverter)GetResource("EntityToNameConverter")));
                lblName.SetBinding(Label.TextColorProperty, new Binding("Entity", converter: (IValueConverter)GetResource("EntityToColorConverter")));
 
                expandableStackLayout.Children.Add(lblName);
 
                grid.Children.Add(expandableStackLayout);
 
                // The grid already holds both the checkbox and the stack, so assigning it here
                // completes the cell the factory returns.
                viewCell.View = grid;
                return viewCell;
            });
 
            // The returned template contains no views yet; they are only created when the factory
            // is invoked for each row.
            return dataTemplate;
        }
    }
}
