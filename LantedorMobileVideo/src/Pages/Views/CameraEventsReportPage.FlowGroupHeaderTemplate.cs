/*
 * Builds the list's group-header template: a cell without a separator holding one label that shows
 * the group's Key, formatted by a converter looked up by resource key.
 */
using Xamarin.Forms;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.ListView;

namespace Lantedor.Mobile.Video.Pages.Views
{

	public partial class CameraEventsReportPage : ExtendedContentPage
	{
		private DataTemplate CreateGroupHeaderTemplate()
		{
			return new DataTemplate(() =>
			{
				var cell = new ExtendedViewCell();
				cell.SetDynamicResource(ExtendedViewCell.BackgroundColorProperty, "GroupListViewColor");
				cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

				var label = new Label
				{
					Margin = new Thickness(20, 6, 0, 0),
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				// If FindConverter returns null, the binding shows the Key without conversion.
				label.SetBinding(Label.TextProperty, nameof(FlowGroup.Key), converter: FindConverter("RelativeDateConverter"));
				label.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");

				cell.View = label;
				return cell;
			});
		}

		/// <summary>
		/// Page resources win over application resources. A page entry under the key that is not an
		/// IValueConverter returns null and does not fall back to the application.
		/// </summary>
		private IValueConverter FindConverter(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value as IValueConverter;
			}

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value as IValueConverter;
			}

			return null;
		}
	}
}
