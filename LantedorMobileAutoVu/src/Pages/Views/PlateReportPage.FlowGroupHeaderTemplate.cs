/*
 * Builds the list's group-header template: each header is a fixed-height, separator-less cell
 * whose label shows the group's key through a converter found in page or application resources.
 */
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.ListView;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class PlateReportPage : ExtendedContentPage
    {
        private DataTemplate CreateGroupHeaderTemplate()
        {
            // The template calls CreateGroupHeaderCell each time it needs a header, so every
            // header gets its own cell and label.
            return new DataTemplate(CreateGroupHeaderCell);
        }

        private ViewCell CreateGroupHeaderCell()
        {
            var cell = new ExtendedViewCell
            {
                Height = 36d
            };
            // Dynamic resources let the colours follow later resource changes.
            cell.SetDynamicResource(ExtendedViewCell.BackgroundColorProperty, "GroupListViewColor");
            cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

            var label = new Label
            {
                Margin = new Thickness(20d, 0d),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // If no converter is found, FindConverter returns null and the binding shows the key
            // as is.
            label.SetBinding(Label.TextProperty, new Binding(nameof(FlowGroup.Key), converter: FindConverter("RelativeDateConverter")));
            label.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");

            cell.View = label;
            return cell;
        }

        private IValueConverter FindConverter(string key)
        {
            // A page-level entry that is not a converter returns null without checking the
            // application resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as IValueConverter;
            }

            object applicationValue = null;
            // With no application or no resources, applicationValue stays null.
            Application.Current?.Resources?.TryGetValue(key, out applicationValue);
            return applicationValue as IValueConverter;
        }
    }
}
