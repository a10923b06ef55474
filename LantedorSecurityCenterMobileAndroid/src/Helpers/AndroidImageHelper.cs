/*
 * Turns a bitmap into a base64 string after shrinking it so that neither side exceeds a limit, and
 * loads a platform Bitmap from a Xamarin.Forms ImageSource. CompressBitmap does the scaling and
 * encoding inside a thread-pool task. GetBitmapFromImageSourceAsync relies on GetHandler to pick a
 * loader that matches the source's concrete type.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.SecurityCenterMobile.Android.Helpers
{
    public static class AndroidImageHelper
    {
        public static async Task<string> CompressBitmap(Bitmap bitmap, int maxSize, Bitmap.CompressFormat format)
        {
            var result = await Task.Run(() =>
            {
                int originalWidth = bitmap.Width;
                int originalHeight = bitmap.Height;

                int newWidth = originalWidth;
                int newHeight = originalHeight;

                // Scaling keeps the aspect ratio and sets the longer side to maxSize. For example,
                // 1200x800 with maxSize 600 gives a ratio of 0.5 and a result of 600x400. A square
                // image goes to the else branch. The other side is truncated by the int cast, so
                // 333.3 becomes 333.
                if (newWidth > maxSize || newHeight > maxSize)
                {
                    if (originalWidth > originalHeight)
                    {
                        var ratio = (double)maxSize / originalWidth;
                        newWidth = maxSize;
                        newHeight = (int)(originalHeight * ratio);
                    }
                    else
                    {
                        var ratio = (double)maxSize / originalHeight;
                        newHeight = maxSize;
                        newWidth = (int)(originalWidth * ratio);
                    }
                }

                // When no scaling is needed, CreateScaledBitmap can return the source bitmap
                // itself, so only a newly created bitmap is disposed by this using block.
                var c = Bitmap.CreateScaledBitmap(bitmap, newWidth, newHeight, false);
                using (c == bitmap ? null : c)
                {
                    using (var bitmapStream = new MemoryStream())
                    {
                        // Quality 100 is the highest JPEG quality. The whole encoded stream is
                        // base64-encoded in memory.
                        c.Compress(format, 100, bitmapStream);
                        var buffer = bitmapStream.ToArray();
                        return Convert.ToBase64String(buffer);
                    }
                }
            });

            return result;
        }

        public static async Task<Bitmap> GetBitmapFromImageSourceAsync(ImageSource source, Context context)
        {
            var handler = GetHandler(source);
            var returnValue = await handler.LoadImageAsync(source, context);
            return returnValue;
        }

        /// <summary>
        /// Chooses the loader by the source's runtime type: URI, file or stream. It returns null
        /// for any other ImageSource type.
        /// </summary>
        private static IImageSourceHandler GetHandler(ImageSource source)
        {
            IImageSourceHandler returnValue = null;
            if (source is UriImageSource)
            {
                returnValue = new ImageLoaderSourceHandler();
            }
            else if (source is FileImageSource)
            {
                returnValue = new FileImageSourceHandler();
            }
            else if (source is StreamImageSource)
            {
                returnValue = new StreamImagesourceHandler();
            }
            return returnValue;
        }
    }
}
