/*
 * Date picker with a one-way bindable BorderColor whose default is white at alpha 25 of 255, about
 * 10% opacity. The class stores the colour but never reads it.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedDatePicker : DatePicker
    {
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color),
            typeof(ExtendedDatePicker), Color.FromRgba(255,255,255,25), BindingMode.OneWay);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }


        public ExtendedDatePicker()
        {
            
        }
    }
}
