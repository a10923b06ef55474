/*
 * Editor with one bindable flag, KeyboardAdjustResize, which defaults to false and binds one way.
 * Nothing in this class reads the flag.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedEditor : Editor
    {
        public static readonly BindableProperty KeyboardAdjustResizeProperty =
            BindableProperty.Create(nameof(KeyboardAdjustResize), typeof(bool), typeof(ExtendedEditor),
                false, BindingMode.OneWay);

        public bool KeyboardAdjustResize
        {
            get => (bool) GetValue(KeyboardAdjustResizeProperty);
            set => SetValue(KeyboardAdjustResizeProperty, value);
        }

    }
}
