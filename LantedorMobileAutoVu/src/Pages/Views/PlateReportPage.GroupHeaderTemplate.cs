/*
 * Builds the plate report's group header cell: a label bound to each group's Header through a
 * converter found by key, inside a view cell with themed colours and no separator. The converter
 * lookup tries page resources, then application resources, and returns null when neither has the
 * key.
 */
using Lantedor.Mobile.AutoVu.Pages;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Sdk;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    /// <summary>
    /// Plate report page code behind.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlateReportPage : ExtendedContentPage
    {
        /// <summary>
        /// Creates the template of a plate result group header.
        /// </summary>
        private DataTemplate CreateGroupHeaderTemplate()
        {
            // The factory runs for each header cell the list creates, so every header gets its own
            // label and cell.
            return new DataTemplate(() =>
            {
                var headerLabel = new Label
                {
                    Margin = new Thickness(20d, 0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // If the converter is missing or not an IValueConverter, the as cast gives null
                // and the Header binds without conversion.
                headerLabel.SetBinding(
                    Label.TextProperty,
                    new Binding(nameof(PlateResultItemGroup.Header), converter: FindStaticResource("RelativeDateConverter") as IValueConverter));
                // Dynamic resources let the colours follow theme changes after the cell exists.
                headerLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");

                var headerCell = new ExtendedViewCell();
                headerCell.SetDynamicResource(ExtendedViewCell.BackgroundColorProperty, "GroupListViewColor");
                headerCell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);
                headerCell.View = headerLabel;
                return headerCell;
            });
        }

        /// <summary>
        /// Looks a resource up in the page resources, then in the application resources.
        /// </summary>
        private object FindStaticResource(string key)
        {
            // Page resources win when both dictionaries define the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
