/*
 * Builds a list cell in code as a four-column grid: a check box, a font icon, a text label and a
 * check mark. Every child binds to the cell's own bindable properties, so a template sets Text,
 * Icon, IsSelected and the rest on the cell alone. IsMultiSelectable chooses how selection is
 * shown: it toggles the check box's visibility and is one condition of the trigger that shows the
 * check mark, so the two markers never appear together.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    /// <summary>
    /// A list row with an icon and a text that shows whether it is selected: a check box when
    /// several rows can be selected, a check mark otherwise.
    /// </summary>
    public class SelectableDataCell : ExtendedViewCell
    {
        /// <summary>
        /// Bound into the label in the constructor; null shows an empty label.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SelectableDataCell));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// A glyph of the GenFont family.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(SelectableDataCell));

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Feeds the icon's FontImageSource colour; Color.Default leaves the glyph's colour to the
        /// platform.
        /// </summary>
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(SelectableDataCell), Color.Default);

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SelectableDataCell), Color.Default);

        /// <summary>
        /// The theme's foreground colour unless one is set.
        /// </summary>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// The label's font size comes from this property, 16 unless set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SelectableDataCell), 16d);

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Drives both markers: the check box's checked state and one condition of the check-mark
        /// trigger.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SelectableDataCell), false);

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// With the default false, the check box is hidden and a selected cell shows the check mark
        /// instead.
        /// </summary>
        public static readonly BindableProperty IsMultiSelectableProperty = BindableProperty.Create(nameof(IsMultiSelectable), typeof(bool), typeof(SelectableDataCell), false);

        public bool IsMultiSelectable
        {
            get => (bool)GetValue(IsMultiSelectableProperty);
            set => SetValue(IsMultiSelectableProperty, value);
        }

        public SelectableDataCell()
        {
            // InputTransparent keeps the check box from taking touches itself, so a tap on it
            // reaches the cell.
            var checkBox = new GenCheckBox { HeightRequest = 25, WidthRequest = 25, VerticalOptions = LayoutOptions.Center, InputTransparent = true };
            checkBox.SetBinding(GenCheckBox.IsCheckedProperty, new Binding(nameof(IsSelected), source: this));
            checkBox.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IsMultiSelectable), source: this));

            // The glyph and colour bind to Icon and IconColor, and the image source draws the
            // glyph in the GenFont font family.
            var iconSource = new FontImageSource { FontFamily = "GenFont" };
            iconSource.SetBinding(FontImageSource.GlyphProperty, new Binding(nameof(Icon), source: this));
            iconSource.SetBinding(FontImageSource.ColorProperty, new Binding(nameof(IconColor), source: this));
            var icon = new Image { Source = iconSource, HeightRequest = 24, WidthRequest = 24, VerticalOptions = LayoutOptions.Center };
            // HasTextConverter hides the image while Icon is null or empty, for example when Icon
            // is "".
            icon.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(Icon), source: this, converter: new HasTextConverter()));
            Grid.SetColumn(icon, 1);

            var label = new ExtendedLabel { VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.TailTruncation };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            // The cell's own TextColor takes the ForegroundColor resource, and the label then
            // binds to TextColor.
            SetDynamicResource(TextColorProperty, "ForegroundColor");
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            Grid.SetColumn(label, 2);

            // Hidden by default, the check mark takes its colour from the Accent resource.
            var checkMark = new Label { Text = "\u2713", IsVisible = false, VerticalOptions = LayoutOptions.Center };
            checkMark.SetDynamicResource(Label.TextColorProperty, "Accent");
            // The trigger shows the check mark only when IsSelected is true and IsMultiSelectable
            // is false. For example, selected with multi-selection on shows the check box;
            // selected with it off shows the check mark.
            checkMark.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding(nameof(IsSelected), source: this), Value = true },
                    new BindingCondition { Binding = new Binding(nameof(IsMultiSelectable), source: this), Value = false }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            Grid.SetColumn(checkMark, 3);

            // The label's Star column takes the width the three Auto columns leave, and the label
            // cuts its text at the tail when it does not fit.
            View = new ExtendedGrid
            {
                Padding = new Thickness(16, 0),
                ColumnSpacing = 12,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { checkBox, icon, label, checkMark }
            };
        }

        /// <summary>
        /// One-way converter: any value that is not a non-empty string gives false; ConvertBack
        /// returns null.
        /// </summary>
        private sealed class HasTextConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => !string.IsNullOrEmpty(value as string);

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => null;
        }
    }
}
