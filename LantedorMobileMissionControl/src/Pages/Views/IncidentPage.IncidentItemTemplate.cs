/*
 * Builds the data template for one incident row: a three-column grid with a colored bar, a type
 * icon and a stack of text details, all bound by property name to an incident item as binding
 * context. Two private converters support those bindings: one turns a value into a visibility
 * flag, the other turns a hex string into a color. The factory lambda runs each time the template
 * creates content, so every cell gets its own views and its own visibility converter.
 */
using System;
using System.Globalization;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentPage : ExtendedContentPage
    {
        private static DataTemplate CreateIncidentItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var hasValueConverter = new HasValueConverter();

                // The first column is fixed at 6 units for the color bar, Auto fits the 32x32
                // icon, and Star gives the rest of the width to the details.
                var container = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(6) },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                // While IsSelected is true the row turns light gray; when it becomes false the
                // trigger's setter is undone and the background goes back.
                var selectedTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding(nameof(IncidentItem.IsSelected)),
                    Value = true
                };
                selectedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.LightGray });
                container.Triggers.Add(selectedTrigger);

                var colorBar = new BoxView();
                colorBar.SetBinding(BoxView.ColorProperty, nameof(IncidentItem.Color), converter: new HexColorConverter());

                var typeIcon = new Image { WidthRequest = 32, HeightRequest = 32 };
                typeIcon.SetBinding(Image.SourceProperty, nameof(IncidentItem.IncidentTypeIconSource));

                var triggerTimeLabel = new Label();
                // The "g" format gives a short date with a short time in the binding's culture.
                triggerTimeLabel.SetBinding(Label.TextProperty, nameof(IncidentItem.TriggerTime), stringFormat: "{0:g}");

                var locationIcon = new Label { Text = "\u25CF" };
                // The marker and the location text share the same test, so neither shows when
                // LocationEntity is null or an empty string.
                locationIcon.SetBinding(IsVisibleProperty, nameof(IncidentItem.LocationEntity), converter: hasValueConverter);

                var locationLabel = new Label();
                locationLabel.SetBinding(IsVisibleProperty, nameof(IncidentItem.LocationEntity), converter: hasValueConverter);
                locationLabel.SetBinding(Label.TextProperty, nameof(IncidentItem.LocationEntity));

                var ownerLabel = new Label();
                ownerLabel.SetBinding(Label.TextProperty, nameof(IncidentItem.OwnerName));

                var priorityLabel = new Label();
                priorityLabel.SetBinding(Label.TextProperty, nameof(IncidentItem.PriorityName));

                // The whole owner row hides when OwnerName is missing, but the priority and state
                // labels are always shown.
                var ownerRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { ownerLabel } };
                ownerRow.SetBinding(IsVisibleProperty, nameof(IncidentItem.OwnerName), converter: hasValueConverter);

                var stateLabel = new Label();
                stateLabel.SetBinding(Label.TextProperty, nameof(IncidentItem.StateName));

                var details = new StackLayout
                {
                    Children =
                    {
                        triggerTimeLabel,
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { locationIcon, locationLabel } },
                        ownerRow,
                        priorityLabel,
                        stateLabel
                    }
                };

                // All three parts go in row 0, one per column.
                container.Children.Add(colorBar, 0, 0);
                container.Children.Add(typeIcon, 1, 0);
                container.Children.Add(details, 2, 0);

                return new ViewCell { View = container };
            });
        }

        private sealed class HasValueConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Empty strings count as no value: "" gives false, "A" gives true, null gives
                // false and any other non-null object gives true.
                if (value is string text)
                    return !string.IsNullOrEmpty(text);
                return value != null;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The visibility bindings only read from the item, so nothing is converted back.
                return null;
            }
        }

        private sealed class HexColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Null, empty or non-string values give Color.Default, so Color.FromHex is only
                // called with a non-empty string.
                return value is string hex && !string.IsNullOrEmpty(hex) ? Color.FromHex(hex) : Color.Default;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Turns a Color back into hex text; any other input gives null.
                return value is Color color ? color.ToHex() : null;
            }
        }
    }
}
