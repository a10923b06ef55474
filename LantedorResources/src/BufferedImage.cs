/*
 * Holds an image stream under a key and turns it into a platform image on the first read of Image,
 * through the callback given to ResourcesProvider.Initialize. The stream is dropped after that
 * first conversion, so if no callback was set by then, the image stays null for good.
 * ResourcesProvider creates these and keeps them in its buffer by key.
 */
using System.IO;
using Xamarin.Forms;

namespace Lantedor.Resources
{
    public sealed class BufferedImage
    {
        // ======================================================================
        // ----- FIELDS -------------------------------------------------
        // ======================================================================
        private object _image;

        private Stream _stream;

        // ======================================================================
        // ----- PROPERTIES ---------------------------------------------
        // ======================================================================
        public object Image
        {
            get
            {
                if (_image == null && _stream != null)
                {
                    _image = ResourcesProvider.CreatePlatformImage(_stream);
                    _stream = null;
                }

                return _image;
            }
        }

        /// <summary>
        /// The key as given at creation; the provider's buffer may store the entry under a
        /// lower-cased form of it.
        /// </summary>
        internal string Key { get; }

        // ======================================================================
        // ----- CONSTRUCTORS -------------------------------------------
        // ======================================================================
        internal BufferedImage(string key, Stream stream)
        {
            Key = key;
            _stream = stream;
        }
    }
}
