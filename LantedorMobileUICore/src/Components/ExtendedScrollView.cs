/*
 * Scroll view with a bindable ScrollEnabled flag that defaults to true and binds one way. Setting
 * it only stores the value, because the class holds no scrolling logic.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedScrollView : ScrollView
    {
        public static readonly BindableProperty ScrollEnabledProperty = BindableProperty.Create(nameof(ScrollEnabled), typeof(bool),
            typeof(ExtendedScrollView), true,
            defaultBindingMode: BindingMode.OneWay);

        public bool ScrollEnabled
        {
            get => (bool) GetValue(ScrollEnabledProperty);
            set => SetValue(ScrollEnabledProperty, value);
        }

        public ExtendedScrollView()
        {
        }
    }
}
