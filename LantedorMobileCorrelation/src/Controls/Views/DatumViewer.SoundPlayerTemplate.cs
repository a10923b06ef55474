/*
 * Builds, in code rather than XAML, a list cell that shows an item's Header text beside a Play
 * button whose command comes from a page-level proxy resource and receives the item itself.
 */
using Lantedor.Enums;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Correlation.Controls.Views {
	
	public partial class DatumViewer : ExtendedContentView {
		
		/// <summary>
		/// Each call creates a new cell with its own grid and controls, so the returned cell can
		/// serve as a row template.
		/// </summary>
		private object CreateFieldValueCell() {
			ExtendedViewCell cell = new ExtendedViewCell();
			
			ExtendedGrid grid = new ExtendedGrid();
			grid.SetValue(View.MarginProperty, new Thickness(12, 2));
			grid.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
			// The Auto column sizes to the header text and the star column takes the remaining
			// width, leaving room for the button.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			
			Label header = new Label();
			header.SetValue(Grid.ColumnProperty, 0);
			header.SetBinding(Label.TextProperty, new Binding("Header"));
			header.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
			header.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
			grid.Children.Add(header);
			
			IconLabelButton playButton = new IconLabelButton();
			playButton.SetValue(Grid.ColumnProperty, 1);
			// Calls the markup extension directly to get the icon string, passing null as the
			// service provider.
			playButton.Icon = (string)((IMarkupExtension)new IconExtension { Source = Icons.Play }).ProvideValue(null);
			playButton.SetDynamicResource(IconLabelButton.BgColorProperty, "Accent");
			
			object pageContextProxy;
			// Looks in this view's resources first and falls back to the application's resources
			// when the key is absent here.
			if (!Resources.TryGetValue("PageContextProxy", out pageContextProxy) && Application.Current != null) {
				Application.Current.Resources.TryGetValue("PageContextProxy", out pageContextProxy);
			}
			// The cell's binding context is the row item, so the command is reached through the
			// proxy's Data instead.
			playButton.SetBinding(IconLabelButton.CommandProperty, new Binding("Data.PlayCommand", source: pageContextProxy));
			// "." passes the row item itself as the command parameter.
			playButton.SetBinding(IconLabelButton.CommandParameterProperty, new Binding("."));
			playButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			playButton.SetValue(IconLabelButton.TextProperty, "Play");
			grid.Children.Add(playButton);
			
			cell.View = grid;
			return cell;
		}
	}
}
