/*
 * Shows the bound Barcode string as a QR code image in this Image control. Setting the bindable
 * property runs the static change callback, which re-renders the image on the instance. ZXing
 * writes raw pixel data, SkiaSharp wraps and encodes it, and the encoded bytes become the Source,
 * with the size requests matched to the pixel dimensions.
 */
using System.IO;
using SkiaSharp;
using ZXing;
using ZXing.Rendering;
using Image = Xamarin.Forms.Image;

namespace Lantedor.Mobile.Correlation.Controls
{
    /// <summary>
    /// This class creates an image based on the specific data given as a binding property
    /// </summary>
    public sealed class FieldBarcode : Image
    {
        public static readonly Xamarin.Forms.BindableProperty BarcodeProperty =
            Xamarin.Forms.BindableProperty.Create(nameof(Barcode), typeof(string), typeof(FieldBarcode), default(string), Xamarin.Forms.BindingMode.OneWay, propertyChanged: OnPropertyBarcodeChanged);

        public string Barcode
        {
            get => (string)GetValue(BarcodeProperty);
            set => SetValue(BarcodeProperty, value);
        }

        private void OnBarcodeChanged()
        {
            Xamarin.Forms.ImageSource imageSource = null;

            double height = 0;
            double width = 0;

            string barcode = Barcode;
            // A null value clears the image: Source becomes null and both size requests drop to 0.
            if (barcode != null)
            {
                var bcw = new BarcodeWriterPixelData();

                bcw.Format = BarcodeFormat.QR_CODE;
                bcw.Renderer = new PixelDataRenderer();

                var pixelData = bcw.Write(barcode);
                var skiaImage = new SKBitmap();
                height = pixelData.Height;
                width = pixelData.Width;

                // The pixel array is pinned so SkiaSharp can read it in place; the release
                // delegate passed to InstallPixels frees the handle once the bitmap lets go of the
                // pixels.
                var bitmapHandle = System.Runtime.InteropServices.GCHandle.Alloc(pixelData.Pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
                var skImageInfo = new SKImageInfo((int)width, (int)height);
                skiaImage.InstallPixels(
                    skImageInfo,
                    bitmapHandle.AddrOfPinnedObject(),
                    skImageInfo.RowBytes,
                    (framePtr, context) => { bitmapHandle.Free(); });

                var img = SKImage.FromBitmap(skiaImage);

                var data = img.Encode().ToArray();
                // The factory builds a fresh stream over the same bytes each time it is called, so
                // the source can be loaded more than once.
                imageSource = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(data));
            }
            HeightRequest = height;
            WidthRequest = width;
            Source = imageSource;
        }

        private static void OnPropertyBarcodeChanged(Xamarin.Forms.BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as FieldBarcode)?.OnBarcodeChanged();
        }
    }
}
