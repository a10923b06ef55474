/*
 * Android renderer that tints the native image of an ExtendedImage with TintColor through a
 * Multiply color filter. The tint is applied on attach and again whenever TintColorProperty
 * changes. Transparent means no tint and clears any existing filter.
 */
using Android.Content;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.FastRenderers;
using ImageRenderer = Xamarin.Forms.Platform.Android.FastRenderers.ImageRenderer;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedImageRenderer : ImageRenderer
    {
        public ExtendedImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            SetTint();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ExtendedImage.TintColorProperty.PropertyName)
            {
                SetTint();
            }
        }

        protected virtual void SetTint()
        {
            if (Control != null)
            {
                var newTintColor = ((ExtendedImage)Element).TintColor;
                // Multiplying by a fully transparent color would make every pixel transparent, so
                // this case clears the filter instead.
                if (newTintColor == Color.Transparent)
                {
                    this.Control.ClearColorFilter();
                }
                else
                {
                    // Multiply scales each channel of the image by the tint: white pixels take the
                    // tint color exactly and black pixels stay black.
                    this.Control.SetColorFilter(newTintColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.Multiply);
                }
            }

        }
    }
}
