/*
 * Builds the cell template for link fields: each row is a two-column grid with a header label at
 * left and a hyperlink button at right, both bound to the row's FieldValue. Tapping the link runs
 * the OpenLinkCommand under the Data path of the PageContextProxy resource, which is found by
 * walking up the element tree and then falling back to application resources.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : ExtendedContentView
    {
        private DataTemplate CreateLinkTemplate()
        {
            return new DataTemplate(CreateLinkCell);
        }

        /// <summary>
        /// The template calls this once per cell, so each row gets its own grid and controls.
        /// </summary>
        private object CreateLinkCell()
        {
            var grid = new ExtendedGrid
            {
                Margin = new Thickness(12, 2),
                BackgroundColor = Color.Transparent
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var header = new Label
            {
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(header, 0);
            header.SetBinding(Label.TextProperty, nameof(FieldValue.Header));
            header.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            grid.Children.Add(header);

            var link = new HyperlinkButton
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(link, 1);
            link.SetBinding(HyperlinkButton.TextProperty, nameof(FieldValue.Value));
            // The proxy is looked up when the cell is built, so the key must already be reachable
            // from this viewer by then.
            link.SetBinding(HyperlinkButton.CommandProperty, new Binding("Data.OpenLinkCommand", source: FindStaticResource("PageContextProxy")));
            // Binding to "." passes the whole row item to the command.
            link.SetBinding(HyperlinkButton.CommandParameterProperty, new Binding("."));
            grid.Children.Add(link);

            return new ExtendedViewCell
            {
                View = grid
            };
        }

        private object FindStaticResource(string key)
        {
            Element element = this;
            // The nearest element holding the key wins, hiding the same key defined higher up.
            while (element != null)
            {
                if (element is VisualElement visual && visual.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                element = element.Parent;
            }

            // Returns null when neither the tree nor the application defines the key.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            return null;
        }
    }
}
