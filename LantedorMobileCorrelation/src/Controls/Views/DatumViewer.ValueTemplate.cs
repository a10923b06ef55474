/*
 * Builds the row template for field values: a cell holding a two-column grid, with the header
 * label on the left and the value label pushed to the right.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
	public partial class DatumViewer : ExtendedContentView
	{
		private static DataTemplate CreateValueTemplate()
		{
			// The factory runs for each rendered item, so every row gets its own controls bound to
			// that item.
			return new DataTemplate(() =>
			{
				var grid = new ExtendedGrid
				{
					Margin = new Thickness(12, 2),
					BackgroundColor = Color.Transparent
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				// The header column fits its text, and the value takes the remaining width.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var header = new Label
				{
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetColumn(header, 0);
				header.SetBinding(Label.TextProperty, nameof(FieldValue.Header));
				// A dynamic resource lets the text color follow runtime resource changes.
				header.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
				grid.Children.Add(header);

				var value = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(value, 1);
				value.SetBinding(Label.TextProperty, nameof(FieldValue.Value));
				value.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
				grid.Children.Add(value);

				return new ExtendedViewCell
				{
					View = grid
				};
			});
		}
	}
}
