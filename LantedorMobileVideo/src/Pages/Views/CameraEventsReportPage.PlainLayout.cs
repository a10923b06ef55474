/*
 * Builds the camera events report page in code, binding every control to
 * CameraEventsReportPageViewModel through the inherited binding context. The page stacks a
 * list-mode view and a tile-mode view; the IsListMode flag shows one and hides the other. Both
 * views show the same Results collection, and each has its own switch, filter button and
 * pull-to-refresh wrapper bound to the same view model properties and commands.
 */
using Xamarin.Forms;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Pages.ViewModels;

namespace Lantedor.Mobile.Video.Pages.Views
{
	public partial class CameraEventsReportPage : ExtendedContentPage
	{
		private void InitializeLayout()
		{
			// TwoWay lets the page's PageWidth value flow into the view model's PageWidth and
			// changes there flow back to the page.
			this.SetBinding(PageWidthProperty, nameof(CameraEventsReportPageViewModel.PageWidth), BindingMode.TwoWay);

			var listModeView = CreateListModeView();
			// With IsListMode true the list view shows and the trigger below hides the tile view;
			// with false the trigger no longer applies, so the tile view shows and the list view
			// hides.
			listModeView.SetBinding(VisualElement.IsVisibleProperty, nameof(CameraEventsReportPageViewModel.IsListMode));

			var tileModeView = CreateTileModeView();
			tileModeView.Triggers.Add(new DataTrigger(typeof(View))
			{
				Binding = new Binding(nameof(CameraEventsReportPageViewModel.IsListMode)),
				Value = true,
				Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
			});

			Content = new StackLayout
			{
				Children =
				{
					listModeView,
					tileModeView
				}
			};
		}

		private View CreateListModeView()
		{
			var busyIndicator = new ActivityIndicator();
			// IsBusy both spins and shows the indicator, so it takes no space while idle.
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(CameraEventsReportPageViewModel.IsBusy));
			busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(CameraEventsReportPageViewModel.IsBusy));

			var listModeSwitch = new Switch();
			listModeSwitch.SetBinding(Switch.IsToggledProperty, nameof(CameraEventsReportPageViewModel.IsListMode), BindingMode.TwoWay);

			var resultsList = new CollectionView { SelectionMode = SelectionMode.Single };
			resultsList.SetBinding(ItemsView.ItemsSourceProperty, nameof(CameraEventsReportPageViewModel.Results));

			var refreshView = new RefreshView { Content = resultsList };
			// OneWay keeps the view model's IsBusy the only source of the refreshing state; a pull
			// gesture does not write back into it.
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(CameraEventsReportPageViewModel.IsBusy), BindingMode.OneWay));
			refreshView.SetBinding(RefreshView.CommandProperty, nameof(CameraEventsReportPageViewModel.RefreshCommand));

			var filterButton = new Button();
			filterButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportPageViewModel.FilterCommand));

			resultsList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(CameraEventsReportPageViewModel.GoToVideoCommand));
			// The parameter is read from the list's own SelectedItem, so GoToVideoCommand receives
			// the result that was just tapped.
			resultsList.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty, new Binding(nameof(SelectableItemsView.SelectedItem), source: resultsList));

			return new StackLayout
			{
				Children =
				{
					busyIndicator,
					listModeSwitch,
					filterButton,
					refreshView
				}
			};
		}

		private View CreateTileModeView()
		{
			// GridItemsLayout lays the same Results out as tiles that scroll vertically.
			var resultsTiles = new CollectionView { ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) };
			resultsTiles.SetBinding(ItemsView.ItemsSourceProperty, nameof(CameraEventsReportPageViewModel.Results));

			var refreshView = new RefreshView { Content = resultsTiles };
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(CameraEventsReportPageViewModel.IsBusy));

			var listModeSwitch = new Switch();
			// This switch edits the same IsListMode as the list view's switch, so toggling it
			// swaps the visible view.
			listModeSwitch.SetBinding(Switch.IsToggledProperty, nameof(CameraEventsReportPageViewModel.IsListMode), BindingMode.TwoWay);

			refreshView.SetBinding(RefreshView.CommandProperty, nameof(CameraEventsReportPageViewModel.RefreshCommand));

			var filterButton = new Button();
			filterButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportPageViewModel.FilterCommand));

			return new StackLayout
			{
				Children =
				{
					listModeSwitch,
					filterButton,
					refreshView
				}
			};
		}
	}
}
