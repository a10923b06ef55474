/*
 * Builds, in code, the cell used to show one barcode item: a two-column grid with a header label
 * on the left and a barcode control on the right. The header binds to the item's Header and the
 * barcode binds to its Value. Tapping the barcode area runs a command taken from the
 * PageContextProxy resource and passes it the barcode's Source. parentValues should be set before
 * LoadDataTemplate runs so that resource can be found on parent elements.
 */
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : Lantedor.Mobile.UI.Core.Components.ExtendedContentView
    {
        private sealed partial class BarcodeTemplateLoader
        {
            /// <summary>
            /// Parent elements whose Resources are searched in array order, first match winning;
            /// when null, only application resources are searched.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new ExtendedViewCell();
                var nameScope = new NameScope();
                // Giving the cell its own name scope keeps the "barcodeViewer" name local to each
                // generated cell.
                NameScope.SetNameScope(cell, nameScope);

                var barcode = new FieldBarcode();
                ((INameScope)nameScope).RegisterName("barcodeViewer", barcode);
                // A StyleId that is already set is kept; only a null one gets the registered name.
                if (barcode.StyleId == null)
                    barcode.StyleId = "barcodeViewer";

                var grid = new ExtendedGrid
                {
                    Margin = new Thickness(12d, 2d),
                    BackgroundColor = Color.Transparent
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var header = new Label
                {
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(header, 0);
                header.SetBinding(Label.TextProperty, new Binding("Header"));
                header.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                grid.Children.Add(header);

                var barcodeGrid = new ExtendedGrid();
                Grid.SetColumn(barcodeGrid, 1);

                var tap = new TapGestureRecognizer();
                // The command is resolved through the proxy resource rather than the item, so it
                // binds to page-level Data.ViewBarcodeCommand.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("Data.ViewBarcodeCommand", source: FindStaticResource("PageContextProxy")));
                // Binding the parameter to the barcode control's Source hands the tapped barcode's
                // content to the command.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty,
                    new Binding("Source", source: barcode));
                barcodeGrid.GestureRecognizers.Add(tap);

                barcode.HorizontalOptions = LayoutOptions.EndAndExpand;
                barcode.VerticalOptions = LayoutOptions.Center;
                barcode.SetValue(Image.AspectProperty, Aspect.Fill);
                barcode.SetBinding(FieldBarcode.BarcodeProperty, new Binding("Value"));
                barcodeGrid.Children.Add(barcode);

                grid.Children.Add(barcodeGrid);
                cell.View = grid;
                return cell;
            }

            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Application resources are searched only after every parent misses.
                if (Application.Current?.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                // A key found nowhere aborts template loading with this exception rather than
                // returning null.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
