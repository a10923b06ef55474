/*
 * Builds a navigation row in code with a title, a subtitle and a chevron glyph laid out in a
 * three-column grid. Each label binds to this control's own bindable properties, so setting Title,
 * Subtitle or CanNavigate updates the row directly. A tap recognizer on the whole row runs Command
 * with CommandParameter, but only after checking the enabled state, CanNavigate and the command's
 * CanExecute.
 */
using System.Windows.Input;
using Lantedor.Enums;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    /// <summary>
    /// A row with a title, a subtitle and a chevron; a tap runs the command when the row can navigate.
    /// </summary>
    public class NavigationRowControl : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationRowControl));

        public static readonly BindableProperty SubtitleProperty =
            BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(NavigationRowControl));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(NavigationRowControl));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(NavigationRowControl));

        /// <summary>
        /// CanNavigate defaults to true, so a new row shows its chevron and accepts taps until it
        /// is turned off.
        /// </summary>
        public static readonly BindableProperty CanNavigateProperty =
            BindableProperty.Create(nameof(CanNavigate), typeof(bool), typeof(NavigationRowControl), true);

        public NavigationRowControl()
        {
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            // Bindings name this control as their source rather than the BindingContext, so the
            // labels follow the row's own properties whatever context the row inherits.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            var subtitle = new Label { VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.End };
            subtitle.SetBinding(Label.TextProperty, new Binding(nameof(Subtitle), source: this));

            var chevron = new Label { Text = IconExtension.GetIcon(Icons.AngleRight), VerticalOptions = LayoutOptions.Center };
            // The chevron's visibility follows CanNavigate, so a row that cannot navigate shows no
            // chevron.
            chevron.SetBinding(IsVisibleProperty, new Binding(nameof(CanNavigate), source: this));

            // Columns are title Star, subtitle Auto and chevron Auto: the subtitle and chevron
            // take their natural widths and the title gets what is left.
            var grid = new Grid { Padding = new Thickness(16, 0), ColumnSpacing = 8 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(title, 0, 0);
            grid.Children.Add(subtitle, 1, 0);
            grid.Children.Add(chevron, 2, 0);
            Content = grid;

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, args) =>
            {
                // All three must hold: the control is enabled, CanNavigate is true, and CanExecute
                // accepts the parameter. When Command is null, the null-conditional call yields
                // null, the comparison with true is false, and nothing runs.
                if (IsEnabled && CanNavigate && Command?.CanExecute(CommandParameter) == true)
                {
                    Command.Execute(CommandParameter);
                }
            };
            GestureRecognizers.Add(tap);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Subtitle
        {
            get => (string)GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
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

        public bool CanNavigate
        {
            get => (bool)GetValue(CanNavigateProperty);
            set => SetValue(CanNavigateProperty, value);
        }
    }
}
