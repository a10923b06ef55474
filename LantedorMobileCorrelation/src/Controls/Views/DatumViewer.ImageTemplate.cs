/*
 * Builds, in code, the list cell that shows one field as a header label next to a tappable image.
 * LoadDataTemplate lays out a two-column grid, binds the label and image to the row item, and
 * wires the tap to a command taken from a resource that FindResource looks up. parentValues must
 * be set before the template is loaded, because that lookup walks it.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : Lantedor.Mobile.UI.Core.Components.ExtendedContentView
    {
        private sealed partial class FieldValueTemplate
        {
            /// <summary>
            /// Each call returns a new cell whose bindings resolve against the row's binding
            /// context, read as a FieldValue through its Header and Value paths.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Auto sizes the first column to the header text, and Star gives all remaining
                // width to the image column.
                var headerColumn = new ColumnDefinition { Width = GridLength.Auto };
                var valueColumn = new ColumnDefinition { Width = GridLength.Star };

                var layoutGrid = new ExtendedGrid
                {
                    Margin = new Thickness(12d, 2d),
                    BackgroundColor = Color.Transparent
                };
                layoutGrid.ColumnDefinitions.Add(headerColumn);
                layoutGrid.ColumnDefinitions.Add(valueColumn);

                var headerLabel = new Label();
                Grid.SetColumn(headerLabel, 0);
                headerLabel.SetBinding(Label.TextProperty, new Binding(nameof(FieldValue.Header)));
                headerLabel.VerticalOptions = LayoutOptions.Start;
                headerLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                layoutGrid.Children.Add(headerLabel);

                var imageGrid = new ExtendedGrid();
                Grid.SetColumn(imageGrid, 1);

                var tapGesture = new TapGestureRecognizer();
                // The command comes from the resource's Data path rather than the row item, so
                // rows need not carry it. The resource is resolved once, while the template is
                // built.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("Data.ViewImageCommand", source: FindResource("PageContextProxy")));
                // "." passes the whole row item to the command as its parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                imageGrid.GestureRecognizers.Add(tapGesture);

                var valueImage = new Image
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.Fill
                };
                valueImage.SetBinding(Image.SourceProperty, new Binding(nameof(FieldValue.Value)));
                imageGrid.Children.Add(valueImage);

                layoutGrid.Children.Add(imageGrid);

                return new ExtendedViewCell { View = layoutGrid };
            }

            private object FindResource(string key)
            {
                // The first parent whose resources hold the key wins. Entries that are not
                // VisualElements are skipped, and application resources are only a fallback.
                foreach (var parent in parentValues.OfType<VisualElement>())
                {
                    if (parent.Resources != null && parent.Resources.TryGetValue(key, out var value))
                        return value;
                }

                var applicationResources = Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // A missing key fails template creation instead of leaving the tap unbound.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }

        private sealed partial class FieldValueTemplate
        {
            internal object[] parentValues;
            internal DatumViewer root;
        }
    }
}
