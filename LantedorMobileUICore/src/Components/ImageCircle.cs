/*
 * An ExtendedImage with one extra bindable property, BorderColor, which stays Color.Default until
 * XAML, a style or a binding sets it.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ImageCircle : ExtendedImage
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(propertyName: nameof(BorderColor),
                returnType: typeof(Color),
                declaringType: typeof(ImageCircle),
                defaultValue: Color.Default);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
