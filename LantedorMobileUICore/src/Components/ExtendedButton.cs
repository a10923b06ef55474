/*
 * Extends the Xamarin.Forms button with two one-way bindable settings, pressed and released
 * events, and a text binding to its command. MaxLines defaults to 1 and DisabledTextColor defaults
 * to black. The class raises ButtonPressed and ButtonReleased only when OnButtonPressed or
 * OnButtonReleased is called from outside. Whenever Command is assigned, the property-change
 * override checks its type, and for an ExtendedCommand it binds the button text one way to the
 * command's DisplayName.
 */
using System;
using Lantedor.Mobile.Core.Commands;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedButton : Button
    {
        public static readonly BindableProperty MaxLinesProperty =
            BindableProperty.Create(nameof(MaxLines), typeof(int), typeof(ExtendedButton), 1,
                BindingMode.OneWay);

        public int MaxLines
        {
            get => (int) GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }
        
        public static readonly BindableProperty DisabledTextColorProperty =
            BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(ExtendedButton), Color.Black,
                BindingMode.OneWay);

        public Color DisabledTextColor
        {
            get => (Color) GetValue(DisabledTextColorProperty);
            set => SetValue(DisabledTextColorProperty, value);
        }

        public event EventHandler ButtonPressed;
        public event EventHandler ButtonReleased;

        public virtual void OnButtonPressed()
        {
            ButtonPressed?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnButtonReleased()
        {
            ButtonReleased?.Invoke(this, EventArgs.Empty);
        }

        private void HookCommand()
        {
            // A command of any other type, or null, leaves Text and any binding already on it as
            // they were.
            if (Command is ExtendedCommand extendedCommand)
            {
                SetBinding(TextProperty, new Binding("DisplayName", source: extendedCommand, mode: BindingMode.OneWay));
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // This runs after the base handler, so HookCommand reads the Command value that was
            // just assigned.
            if (propertyName == CommandProperty.PropertyName)
            {
                HookCommand();
            }
        }
    }
}
