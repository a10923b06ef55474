/*
 * Builds a tappable bordered button from a Frame holding a horizontal row of two labels, an icon
 * glyph and a text, whose text, visibility and frame colours are bound to the control's own
 * bindable properties. One tap recognizer on the whole view runs Command with CommandParameter.
 * Either label disappears when its value is null or empty, so a button can show only an icon or
 * only a text.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    /// <summary>
    /// Bordered button showing an icon glyph beside a text; a tap runs the command with its parameter.
    /// </summary>
    public class IconLabelButton : ContentView
    {
        /// <summary>
        /// The Transparent default means the frame, whose BackgroundColor is bound to this, shows
        /// no background until BgColor is set.
        /// </summary>
        public static readonly BindableProperty BgColorProperty = BindableProperty.Create(nameof(BgColor), typeof(Color), typeof(IconLabelButton), Color.Transparent);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(IconLabelButton), Color.Transparent);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(IconLabelButton));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(IconLabelButton));

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconLabelButton));

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(IconLabelButton));

        public Color BgColor
        {
            get => (Color)GetValue(BgColorProperty);
            set => SetValue(BgColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Glyph of the icon font, as IconExtension gives it.
        /// </summary>
        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public IconLabelButton()
        {
            // The icon label uses the named icon font so Icon renders as a glyph. Its colour
            // follows the ForegroundColor dynamic resource, so a change of that resource recolours
            // it without rebinding.
            var icon = new Label { FontFamily = "GenFont", VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Label.TextProperty, new Binding(nameof(Icon), source: this));
            // Hides the icon label when Icon is null or empty, so a text-only button leaves no
            // empty slot before its text.
            icon.SetBinding(IsVisibleProperty, new Binding(nameof(Icon), source: this, converter: new NotEmptyConverter()));
            icon.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");

            var text = new Label { VerticalOptions = LayoutOptions.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            text.SetBinding(IsVisibleProperty, new Binding(nameof(Text), source: this, converter: new NotEmptyConverter()));
            text.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");

            // Padding is 10 left and right and none above or below. The StackLayout is centred, so
            // a wide button keeps icon and text in the middle.
            var frame = new Frame
            {
                Padding = new Thickness(10, 0),
                HasShadow = false,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Children = { icon, text }
                }
            };
            frame.SetBinding(Frame.BackgroundColorProperty, new Binding(nameof(BgColor), source: this));
            frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(BorderColor), source: this));
            Content = frame;

            // The recognizer sits on the ContentView itself, so a tap anywhere on the frame,
            // labels included, reaches OnTapped.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Xamarin.Forms.Command(OnTapped) });
        }

        private void OnTapped()
        {
            // A disabled button ignores taps. Otherwise the command runs only when it is set and
            // CanExecute accepts the same parameter that Execute then gets.
            if (!IsEnabled) return;
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }

        /// <summary>
        /// Turns a bound string into a visibility flag: true for any non-empty string, false for
        /// null, empty or a non-string value. ConvertBack throws, so it suits only one-way bindings
        /// such as IsVisible.
        /// </summary>
        private sealed class NotEmptyConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => !string.IsNullOrEmpty(value as string);

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => throw new System.NotSupportedException();
        }
    }
}
