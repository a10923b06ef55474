/*
 * Builds a Xamarin.Forms cell for each known section row type. CreateRowCell picks a builder by
 * the row's runtime type. Text, entry and date rows get a two-column grid from CreateContainer,
 * with the title on the left and the value view in the second column. Button rows get a bare
 * button cell. Entry and date rows bind their control to the row's Value property two-way, so
 * edits flow back into the row and raise its Modified event.
 */
using System;
using Lantedor.Attributes;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
namespace Lantedor.Mobile.Windows.Controls
{
    public static class RowsFactory
    {
        public static Cell CreateRowCell(ISectionRow row)
        {
            // Null and unrecognised row types match no branch and return null.
            Cell result = null;
            if (row is TextValueRow textValueRow)
                result = GetTextValueRow(textValueRow);
            else if (row is ButtonRow buttonRow)
                result = GetButtonRow(buttonRow);
            else if (row is EntryRow entryRow)
                result = GetEntryRow(entryRow);
            else if (row is DateTimeRow dateTimeRow)
                result = GetDateTimeRow(dateTimeRow);

            return result;
        }

        private static ViewCell CreateContainer(ISectionRow row, View valueView)
        {
            // Throws without a parameter name when row is null.
            if (row == null) throw new ArgumentNullException();
                                                 
            var title = new ExtendedLabel { Text = row.Title, HorizontalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Center, MaxLines = 1 };
            // A dynamic resource lets the title colour follow later changes to the ForegroundColor
            // resource.
            title.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            var grid = new ExtendedGrid {Padding = new Thickness(15, 12)};
            // Column 0 sizes to the title, and column 1 takes the remaining width for the value
            // view.
            grid.ColumnDefinitions.Add(new ColumnDefinition(){ Width = GridLength.Auto});
            grid.ColumnDefinitions.Add(new ColumnDefinition(){Width = GridLength.Star});
            grid.VerticalOptions = LayoutOptions.Center;
                        
            grid.Children.Add(title);
           
            // A null value view leaves only the title in the grid.
            if (valueView != null)
            {
                valueView.SetValue(Xamarin.Forms.Grid.ColumnProperty, 1);
                grid.Children.Add(valueView);
            }

            return new ExtendedViewCell() { View = grid };
        }
        
        private static Cell GetButtonRow(ButtonRow row)
        {
            var btn = new ExtendedButton();
            btn.Text = row.Title;
            // The action is read at click time, so an OnClickAction set after the cell is built
            // still runs; a null action does nothing.
            btn.Clicked += (sender, e) => { row.OnClickAction?.Invoke(); };
            
            // No title container here: the button's own text shows the row title.
            return new ViewCell() { View = btn };

        }

        private static Cell GetDateTimeRow(DateTimeRow row)
        {
            var picker = new DatePicker();
            picker.Date = row.Value;
            picker.HorizontalOptions = LayoutOptions.EndAndExpand;
            picker.SetDynamicResource(DatePicker.TextColorProperty, "ForegroundColorSecondary");
            picker.BackgroundColor = Color.Transparent;
            // The two-way binding keeps picker.Date and row.Value in sync, so a picked date is
            // written back to the row and raises Modified.
            picker.SetBinding(DatePicker.DateProperty, new Binding() { Source = row, Path = ValueSectionRowBase<DateTime>.ValueProperty.PropertyName, Mode = BindingMode.TwoWay });
                       
            return CreateContainer(row, picker);
        }

        private static Cell GetEntryRow(EntryRow row)
        {
            var entry = new GenEntry();
            entry.Text = row.Value;
            entry.Placeholder = row.Placeholder;
            entry.HorizontalOptions = LayoutOptions.FillAndExpand;
            entry.HorizontalTextAlignment = row.TextAlignment;
            // The left margin of 20 separates the entry from the title column.
            entry.Margin = new Thickness(20, 0, 0, 0);
            entry.SetDynamicResource(Entry.TextColorProperty, "ForegroundColor");
            // Typed text is written back to row.Value through this binding, and each change raises
            // the row's Modified event.
            entry.SetBinding(Entry.TextProperty, new Binding(){Source = row, Path = ValueSectionRowBase<string>.ValueProperty.PropertyName, Mode = BindingMode.TwoWay});
                       
            return CreateContainer(row, entry);
        }

        private static Cell GetTextValueRow(TextValueRow row)
        {
            // Word wrap lets a long value take several lines, unlike the single-line title.
            var value = new ExtendedLabel { Text = row.Value, HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };
            value.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");

            return CreateContainer(row, value);
        }
    }
}
