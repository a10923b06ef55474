/*
 * Builds the group header cells for the camera events list: each header is a separator-less cell
 * holding one label whose text is the group's Header value passed through a converter looked up by
 * key. Colors are set as dynamic resources, so they update when those resource entries change.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Lantedor.Mobile.Windows.Controls.Controls;
using System.Reactive.Subjects;
using Rg.Plugins.Popup.Services;

namespace Lantedor.Mobile.Video.Pages.Views
{
    public partial class CameraEventsReportPage : ExtendedContentPage
    {
        private DataTemplate CreateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ExtendedViewCell
                {
                    ShowSeparator = false
                };
                cell.SetDynamicResource(ExtendedViewCell.BackgroundColorProperty, "GroupListViewColor");

                var label = new Label
                {
                    Margin = new Thickness(20, 6, 0, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // If neither dictionary holds the converter, the lookup returns null and the
                // binding shows Header unconverted.
                label.SetBinding(Label.TextProperty, new Binding("Header", converter: FindResource("RelativeDateConverter") as IValueConverter));
                label.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");

                cell.View = label;
                return cell;
            });
        }

        private object FindResource(string key)
        {
            // The page's own dictionary is checked first, so a page entry overrides an application
            // entry with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Null here means the key exists in neither dictionary.
            return null;
        }
    }
}
