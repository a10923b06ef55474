/*
 * Image with a bindable TintColor that defaults to black and binds one way. The class stores the
 * colour without applying it itself.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedImage : Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor),
            typeof(Color),
            typeof(ExtendedImage), Color.Black,
            BindingMode.OneWay);

        public Color TintColor
        {
            get => (Color) GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
