/*
 * Builds the row templates for the hit rule filter lists. One template lays out a grid of icon,
 * name and check box by hand. The other configures a SelectableDataCell whose font size comes from
 * a converter fetched through FindConverter, which searches page resources before application
 * resources.
 */
namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    using Lantedor.Mobile.AutoVu.Pages.ViewModels;
    using Lantedor.Mobile.UI.Core.Components;
    using Lantedor.Mobile.Windows.Controls.Controls;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    public partial class HitRulesFilterPage : ExtendedContentPage
    {
        /// <summary>
        /// Builds the row shown for each selectable hit rule.
        /// </summary>
        private static DataTemplate CreateSelectableViewTemplate()
        {
            // The factory runs once for each row created, so every row gets its own controls,
            // whose bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SelectableView.SelectItemCommand));
                // The path "." passes the row's item itself to SelectItemCommand, so the command
                // knows which entry was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var nameLabel = new Label { VerticalOptions = LayoutOptions.Center };
                nameLabel.SetBinding(Label.TextProperty, nameof(SelectableView.Name));

                var iconImage = new Image { VerticalOptions = LayoutOptions.Center };
                iconImage.SetBinding(Image.SourceProperty, nameof(SelectableView.Icon));

                var selectedCheckBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(SelectableView.IsSelected));
                // Reusing Name as the automation name lets accessibility tools announce the check
                // box by the rule's name.
                selectedCheckBox.SetBinding(AutomationProperties.NameProperty, nameof(SelectableView.Name));

                // The icon and check box columns size to their content, while the star column
                // gives the name all the remaining width.
                var row = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // The gesture sits on the whole grid, so a tap anywhere in the row runs the
                // command, not only a tap on the check box.
                row.GestureRecognizers.Add(tapGesture);
                row.Children.Add(iconImage, 0, 0);
                row.Children.Add(nameLabel, 1, 0);
                row.Children.Add(selectedCheckBox, 2, 0);

                return new ViewCell { View = row };
            });
        }

        /// <summary>
        /// Creates the template of a hit rule type row.
        /// </summary>
        /// <returns>The data template for the hit rule types list.</returns>
        private DataTemplate CreateHitRuleTypeTemplate()
        {
            // This is an instance method because the factory calls FindConverter on this page, and
            // it does so each time a cell is built.
            return new DataTemplate(() =>
            {
                var cell = new SelectableDataCell();
                cell.SetBinding(ExtendedViewCell.CommandProperty, "SelectItemCommand");
                // Font size is derived from Name through the converter, which receives the string
                // "30" as its parameter.
                cell.SetBinding(
                    SelectableDataCell.FontSizeProperty,
                    new Binding(
                        "Name",
                        converter: this.FindConverter("StringLengthGreaterThanToFontSizeConverter"),
                        converterParameter: "30"));
                cell.SetBinding(SelectableDataCell.IconProperty, "Icon");
                // A dynamic resource makes the icon color follow later changes to ForegroundColor.
                cell.SetDynamicResource(SelectableDataCell.IconColorProperty, "ForegroundColor");
                cell.SetValue(SelectableDataCell.IsMultiSelectableProperty, true);
                cell.SetBinding(SelectableDataCell.IsSelectedProperty, "IsSelected");
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);
                cell.SetBinding(SelectableDataCell.TextProperty, "Name");
                return cell;
            });
        }

        /// <summary>
        /// Finds a converter in the page or application resources.
        /// </summary>
        /// <param name="key">The resource key.</param>
        /// <returns>The converter, or null if none is found.</returns>
        private IValueConverter FindConverter(string key)
        {
            // Page resources take precedence. A key found here whose value is not a converter
            // yields null, with no fallback to application resources.
            if (this.Resources != null && this.Resources.TryGetValue(key, out var pageValue))
            {
                return pageValue as IValueConverter;
            }

            // Application.Current may be null, hence the null-conditional check.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as IValueConverter;
            }

            return null;
        }
    }
}
