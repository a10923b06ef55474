/*
 * Builds the override-door page in code: a Save toolbar item, option tables for the new door state
 * and the duration type, then either duration pickers or a from/to date range, and a
 * remove-override row. Unlocalized bindings use property paths resolved against the page's binding
 * context, and tables switch visibility on IsStartingNow and CanRemoveOverride. NotConverter is
 * registered first because CreateOptionCell and the dates table look it up by key.
 */
using System;
using System.Runtime.CompilerServices;
using Lantedor.Enums;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Extended;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AccessControl.Pages.Views
{
    public partial class OverrideDoorSchedulePage : ExtendedContentPage
    {
        /// <summary>
        /// The start and end date cells are kept in fields because OnStartingNowTapped closes them
        /// directly.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("NotConverter", new NotConverter());

            SetBinding(TitleProperty, Localized("STR_OVERRIDE_DOOR"));

            var saveItem = new ToolbarItem();
            saveItem.SetBinding(MenuItem.CommandProperty, new Binding("SaveCommand"));
            saveItem.SetBinding(MenuItem.TextProperty, Localized("STR_SAVE"));
            ToolbarItems.Add(saveItem);

            var layout = new ExtendedStackLayout();

            var newStateLabel = new Label
            {
                Margin = new Thickness(20, 20, 20, 0),
                VerticalOptions = LayoutOptions.Start
            };
            newStateLabel.SetBinding(Label.TextProperty, Localized("STR_NEW_DOOR_STATE"));
            newStateLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundDisabledColor");
            layout.Children.Add(newStateLabel);

            var stateTable = CreateTable(140, new TableSection
            {
                CreateOptionCell("SetLockedStateCommand", "STR_LOCKED", "IsLocked", false),
                CreateOptionCell("SetUnlockedStateCommand", "STR_UNLOCKED", "IsLocked", true)
            });
            layout.Children.Add(stateTable);

            var durationTypeLabel = new Label
            {
                Margin = new Thickness(20, 0),
                VerticalOptions = LayoutOptions.Start
            };
            durationTypeLabel.SetBinding(Label.TextProperty, Localized("STR_DURATION_TYPE"));
            durationTypeLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundDisabledColor");
            layout.Children.Add(durationTypeLabel);

            var startingNowCell = CreateOptionCell("StartingNowCommand", "STR_STARTING_NOW", "IsStartingNow", false);
            startingNowCell.Tapped += OnStartingNowTapped;
            var durationTypeTable = CreateTable(140, new TableSection
            {
                startingNowCell,
                CreateOptionCell("SpecificDurationCommand", "STR_SPECIFIC_DURATION", "IsStartingNow", true)
            });
            layout.Children.Add(durationTypeTable);

            var durationCell = new ExtendedPickerCell();
            durationCell.SetValue(ExtendedPickerCell.PaddingProperty, new Thickness(20, 0));
            durationCell.SetBinding(ExtendedPickerCell.PickerValuesProperty, new Binding("DurationValues"));
            durationCell.SetBinding(ExtendedPickerCell.SelectedValueProperty, new Binding("SelectedDurationValue", BindingMode.TwoWay));
            durationCell.SetBinding(ExtendedPickerCell.TextProperty, Localized("STR_DURATION"));

            var unitCell = new ExtendedPickerCell();
            unitCell.SetValue(ExtendedPickerCell.PaddingProperty, new Thickness(20, 0));
            unitCell.SetBinding(ExtendedPickerCell.PickerValuesProperty, new Binding("DurationUnits"));
            unitCell.SetBinding(ExtendedPickerCell.SelectedValueProperty, new Binding("SelectedDurationUnit", BindingMode.TwoWay));
            unitCell.SetBinding(ExtendedPickerCell.TextProperty, Localized("STR_UNIT"));

            var durationTable = CreateTable(140, new TableSection { durationCell, unitCell });
            durationTable.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsStartingNow"));
            layout.Children.Add(durationTable);

            _startDate = new ExtendedDateTimeCell();
            _startDate.SetValue(ExtendedDateTimeCell.PaddingProperty, new Thickness(20, 0));
            _startDate.SetBinding(ExtendedDateTimeCell.MaximumDateProperty, new Binding("MaximumDate"));
            _startDate.SetBinding(ExtendedDateTimeCell.MinimumDateProperty, new Binding("MinimumDate"));
            _startDate.SetBinding(ExtendedDateTimeCell.SelectedDateProperty, new Binding("StartDate", BindingMode.TwoWay));
            _startDate.SetBinding(ExtendedDateTimeCell.TextProperty, Localized("STR_FROM"));

            _endDate = new ExtendedDateTimeCell();
            _endDate.SetValue(ExtendedDateTimeCell.PaddingProperty, new Thickness(20, 0));
            _endDate.SetBinding(ExtendedDateTimeCell.MaximumDateProperty, new Binding("MaximumDate"));
            _endDate.SetBinding(ExtendedDateTimeCell.MinimumDateProperty, new Binding("StartDate"));
            _endDate.SetBinding(ExtendedDateTimeCell.SelectedDateProperty, new Binding("EndDate", BindingMode.TwoWay));
            _endDate.SetBinding(ExtendedDateTimeCell.TextProperty, Localized("STR_TO"));

            var datesTable = CreateTable(140, new TableSection { _startDate, _endDate });
            datesTable.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsStartingNow", converter: (IValueConverter)Resources["NotConverter"]));
            layout.Children.Add(datesTable);

            var removeLabel = new Label
            {
                Margin = new Thickness(20, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            removeLabel.SetBinding(Label.TextProperty, Localized("STR_REMOVE_OVERRIDE"));
            removeLabel.SetDynamicResource(Label.TextColorProperty, "ErrorColor");

            var removeCell = new ExtendedViewCell { View = removeLabel };
            removeCell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("RemoveOverrideCommand"));

            var removeTable = CreateTable(80, new TableSection { removeCell });
            removeTable.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanRemoveOverride"));
            layout.Children.Add(removeTable);

            Content = layout;
        }

        private static BindingBase Localized(string key)
        {
            // Wraps the resource key in a ResourceExtension and takes the binding it provides,
            // used for every localized text.
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }

        private static ExtendedTableView CreateTable(double height, TableSection section)
        {
            // Every table on the page shares these settings and holds one section; only the height
            // differs (140, or 80 for the remove row).
            var table = new ExtendedTableView
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = height,
                Intent = TableIntent.Data,
                VerticalOptions = LayoutOptions.Start,
                Root = new TableRoot { section }
            };
            table.SetValue(ExtendedTableView.EmptySectionHeadersProperty, true);
            return table;
        }

        private ExtendedViewCell CreateOptionCell(string commandPath, string textKey, string selectedPath, bool selectedWhenFalse)
        {
            var grid = new ExtendedGrid { Margin = new Thickness(20, 0) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The label takes the star column, and the Auto column sizes to the checkmark placed
            // in column 1.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, Localized(textKey));
            label.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            grid.Children.Add(label);

            var checkmark = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = ((IMarkupExtension)new IconExtension { Source = Icons.Checkmark }).ProvideValue(null) as string,
                Size = 24
            };
            checkmark.SetDynamicResource(FontImageSource.ColorProperty, "Accent");

            var image = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = checkmark
            };
            Grid.SetColumn(image, 1);
            // Both cells of a pair bind the same path, so with IsLocked true the Locked cell (flag
            // false, direct binding) shows its checkmark while the Unlocked cell (flag true)
            // routes the value through NotConverter.
            image.SetBinding(VisualElement.IsVisibleProperty, selectedWhenFalse
                ? new Binding(selectedPath, converter: (IValueConverter)Resources["NotConverter"])
                : new Binding(selectedPath));
            grid.Children.Add(image);

            var cell = new ExtendedViewCell { View = grid };
            // Tapping runs the command at commandPath, but the checkmark follows only
            // selectedPath, so that property has to change for the selection to show.
            cell.SetBinding(ExtendedViewCell.CommandProperty, new Binding(commandPath));
            return cell;
        }
    }
}
