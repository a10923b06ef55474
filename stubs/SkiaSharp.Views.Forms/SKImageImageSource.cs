// A stand-in for SkiaSharp.Views.Forms' SKImageImageSource: a Forms image source that holds a
// SkiaSharp image.
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public sealed class SKImageImageSource : ImageSource
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(SKImage), typeof(SKImageImageSource), default(SKImage));

        public SKImage Image
        {
            get => (SKImage)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public override bool IsEmpty => Image == null;
    }
}
