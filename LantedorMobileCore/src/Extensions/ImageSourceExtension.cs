/*
 * Turns a Base64 string or a byte array into a Xamarin.Forms ImageSource. The string overload
 * decodes the text and passes the bytes to the byte-array overload. Both overloads return null for
 * null, blank or empty input.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Extensions
{
    public static class ImageSourceExtension
    {
        /// <summary>
        /// Converts the value to image source.
        /// </summary>
        /// <param name="value">The value.</param>
        public static ImageSource ToImageSource(this string value)
        {
            ImageSource imageSource = null;

            if (!string.IsNullOrWhiteSpace(value))
            {
                // Text that is not valid Base64 throws FormatException here, and nothing in this
                // method catches it.
                var bytes = Convert.FromBase64String(value);
                if (bytes != null && bytes.Length != 0)
                {
                    imageSource = bytes.ToImageSource();
                }
            }

            return imageSource;
        }

        /// <summary>
        /// Converts the value to image source.
        /// </summary>
        /// <param name="value">The value.</param>
        public static ImageSource ToImageSource(this byte[] value)
        {
            ImageSource imageSource = null;

            if (value != null && value.Length != 0)
            {
                try
                {
                    // The lambda runs each time the source asks for a stream, so every load wraps
                    // the same caller-owned array in a new MemoryStream.
                    imageSource = ImageSource.FromStream(() => new MemoryStream(value));
                }
                catch (Exception)
                {
                }
            }

            return imageSource;
        }
    }
}
