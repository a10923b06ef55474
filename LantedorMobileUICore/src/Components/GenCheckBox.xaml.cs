/*
 * Code-behind of a tappable check box whose look comes from XAML and whose state lives in bindable
 * properties. Taps are handled only while IsEnabled is true: the constructor forces it false, and
 * each change of IsEnabled adds or removes one shared TapGestureRecognizer. A tap either runs
 * OnTappedCommand with OnTappedCommandArgument or, when no command is bound, flips IsChecked
 * itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public partial class GenCheckBox : ExtendedContentView
    {
        /// <summary>
        /// Defaults are a transparent background, corner radius 10, checkmark size 16 and
        /// unchecked, kept until XAML or a binding sets them.
        /// </summary>
        public static BindableProperty CheckBoxBackgroundColorProperty = BindableProperty.Create(nameof(CheckBoxBackgroundColor), typeof(Color), typeof(GenCheckBox), Color.Transparent);
        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(GenCheckBox), 10f);
        public static BindableProperty CheckmarkIconSizeProperty = BindableProperty.Create(nameof(CheckmarkIconSize), typeof(int), typeof(GenCheckBox), 16);
        public static BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(GenCheckBox), false);
        public static BindableProperty IsPartialCheckedProperty = BindableProperty.Create(nameof(IsPartialChecked), typeof(bool), typeof(GenCheckBox), false);
        /// <summary>
        /// When this command is non-null it replaces the built-in toggle, so whoever owns the
        /// command must update IsChecked.
        /// </summary>
        public static BindableProperty OnTappedCommandProperty = BindableProperty.Create(nameof(OnTappedCommand), typeof(ICommand), typeof(GenCheckBox), null);
        public static BindableProperty OnTappedCommandArgumentProperty = BindableProperty.Create(nameof(OnTappedCommandArgument), typeof(object), typeof(GenCheckBox), null);

        public Color CheckBoxBackgroundColor
        {
            get => (Color)GetValue(CheckBoxBackgroundColorProperty);
            set => SetValue(CheckBoxBackgroundColorProperty, value);
        }

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public int CheckmarkIconSize
        {
            get => (int)GetValue(CheckmarkIconSizeProperty);
            set => SetValue(CheckmarkIconSizeProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public bool IsPartialChecked
        {
            get => (bool)GetValue(IsPartialCheckedProperty);
            set => SetValue(IsPartialCheckedProperty, value);
        }

        public ICommand OnTappedCommand
        {
            get => (ICommand)GetValue(OnTappedCommandProperty);
            set => SetValue(OnTappedCommandProperty, value);
        }

        public object OnTappedCommandArgument
        {
            get => GetValue(OnTappedCommandArgumentProperty);
            set => SetValue(OnTappedCommandArgumentProperty, value);
        }

        /// <summary>
        /// If IsEnabled is still true here, setting it false raises a change that reaches the
        /// removal branch with no recognizer yet and returns; the box stays untappable until
        /// IsEnabled is set true.
        /// </summary>
        public GenCheckBox()
        {
            InitializeComponent();

            // control the IsEnabled property from the OnPropertyChanged() method instead
            IsEnabled = false;
        }

        /// <summary>
        /// A change of IsEnabled to true subscribes OnTapped and adds the recognizer, and a change
        /// to false undoes both, so a disabled box ignores taps.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == IsEnabledProperty.PropertyName)
            {
                if (IsEnabled)
                {
                    // The recognizer is created once and reused, so the removal branch detaches
                    // the same instance that was added.
                    _tapGestureRecognizer ??= new TapGestureRecognizer();
                    _tapGestureRecognizer.Tapped += OnTapped;
                    GestureRecognizers.Add(_tapGestureRecognizer);
                }
                else
                {
                    // No recognizer means nothing was ever attached, as with the constructor's
                    // first disable.
                    if (_tapGestureRecognizer == null) return;
                    _tapGestureRecognizer.Tapped -= OnTapped;
                    GestureRecognizers.Remove(_tapGestureRecognizer);
                }
            }
        }

        private void OnTapped(object sender, EventArgs e)
        {
            // Example: with no command bound, a tap on an unchecked box sets IsChecked true; with
            // a command bound, IsChecked is left unchanged.
            if (OnTappedCommand != null) OnTappedCommand.Execute(OnTappedCommandArgument);
            else IsChecked = !IsChecked;
        }

        /// <summary>
        /// Null until the first enable, then kept across disable and re-enable.
        /// </summary>
        private TapGestureRecognizer _tapGestureRecognizer = null;
    }
}
