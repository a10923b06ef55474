/*
 * TextureView that owns an Android MediaCodec H.264 decoder and sends its output to the view's
 * surface. The codec starts only once three things hold: a callback given through
 * SetRendererCallback, a surface from OnSurfaceTextureAvailable, and no disposal. TryStartCodec
 * runs on both events, so whichever comes last starts the codec. Configure and Start run once per
 * codec lifetime; a later surface only redirects output, while changing or clearing the callback
 * resets the codec first. Aspect ratio is applied as a view transform, and snapshots are read back
 * from the texture as bitmaps or encoded bytes.
 */
using Android.Content;
using Lantedor.Mobile.UI.Android.Extensions;
using Lantedor.Mobile.UI.Core.Video;
using Plugin.CurrentActivity;
using System;

namespace Lantedor.Mobile.UI.Android.Video.Renderers
{
    /// <inheritdoc cref="TextureView.ISurfaceTextureListener" />
    public class H264Renderer : global::Android.Views.TextureView, global::Android.Views.TextureView.ISurfaceTextureListener, INativeVideoRenderer
    {
        #region Fields

        private double _aspectRatio;
        private global::Android.Media.MediaCodec _codec;
        private global::Android.Media.MediaFormat _mediaFormat;
        private global::Android.Views.Surface _surface;

        /// <summary>
        /// True from a successful Configure and Start until the next reset; it decides whether
        /// TryStartCodec configures or only swaps the output surface, and whether ResetCodec has
        /// anything to do.
        /// </summary>
        private bool _codecConfigured;
        private bool _isDisposed;

        #endregion

        #region Properties

        /// <summary>
        /// Set while a non-null callback is installed on the codec; H264Decoder waits for it before
        /// decoding.
        /// </summary>
        public bool MediaCodecCallbackSet { get; private set; }

        #endregion

        #region Constructors

        public H264Renderer() : base(CrossCurrentActivity.Current.Activity)
        {
            SurfaceTextureListener = this;
            _mediaFormat = global::Android.Media.MediaFormat.CreateVideoFormat("video/avc", 1920, 1080);
            _codec = global::Android.Media.MediaCodec.CreateDecoderByType("video/avc");
        }

        #endregion

        #region Methods

        public void SetAspectRatio(double aspectRatio)
        {
            _aspectRatio = aspectRatio;
            ApplyAspectRatio();
        }

        public global::Android.Graphics.Bitmap GetImageBitmap()
        {
            // Returns null until the view has a size and its SurfaceTexture is available, since
            // there is nothing to read before then.
            if (Width == 0 || Height == 0 || !IsAvailable)
                return null;

            var bitmap = GetBitmap(Width, Height);
            var matrix = new global::Android.Graphics.Matrix();
            // The view's current transform is applied while copying the width-by-height bitmap,
            // with filtering.
            matrix = GetTransform(matrix);

            return bitmap != null? global::Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, Width, Height, matrix, true) : null;
        }

        public byte[] GetImageByteArray()
        {
            byte[] bImageArray = null;
            global::Android.Graphics.Bitmap snapshotBitmap = null;
            try
            {
                snapshotBitmap = GetImageBitmap();
                bImageArray = snapshotBitmap?.ToByteArray();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error trying to get snapshot with exception : " + e.Message);
            }
            finally
            {
                // The snapshot is recycled once encoded; callers receive only bytes, or null when
                // there is no snapshot or encoding throws.
                snapshotBitmap?.Recycle();
                snapshotBitmap?.Dispose();
            }

            return bImageArray;
        }

        public void SetRendererCallback(global::Android.Media.MediaCodec.Callback mediaCodecCallback)
        {
            if (_isDisposed)
                return;

            // In asynchronous mode MediaCodec accepts SetCallback only before Configure, so a
            // configured codec must be reset before a new or cleared callback. ResetCodec returns
            // at once for a codec that was never configured.
            if (MediaCodecCallbackSet || mediaCodecCallback == null)
            {
                ResetCodec();
            }

            _codec?.SetCallback(mediaCodecCallback);
            // Passing null clears the flag, which stops TryStartCodec from starting the codec and
            // makes H264Decoder.NativeDecoderReady false.
            MediaCodecCallbackSet = mediaCodecCallback != null;

            TryStartCodec();
        }

        #endregion

        #region ISurfaceTextureListener Members

        /// <inheritdoc />
        public void OnSurfaceTextureAvailable(global::Android.Graphics.SurfaceTexture surface, int width, int height)
        {
            // A new texture gets a new Surface wrapper after the old one is disposed.
            // TryStartCodec then either configures the codec for the first time or redirects a
            // running codec to this surface.
            _surface?.Dispose();
            _surface = new global::Android.Views.Surface(surface);

            TryStartCodec();
            ApplyAspectRatio();
        }

        /// <inheritdoc />
        public bool OnSurfaceTextureDestroyed(global::Android.Graphics.SurfaceTexture surface)
        {
            _surface?.Dispose();
            _surface = null;

            // Returning true lets the view release the SurfaceTexture. The codec stays configured
            // and gets the next surface through SetOutputSurface.
            return true;
        }

        /// <inheritdoc />
        public void OnSurfaceTextureSizeChanged(global::Android.Graphics.SurfaceTexture surface, int width, int height)
        {
            ApplyAspectRatio();
        }

        /// <inheritdoc />
        public void OnSurfaceTextureUpdated(global::Android.Graphics.SurfaceTexture surface) { }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Setting the flag first makes later SetRendererCallback and TryStartCodec calls
                // return immediately.
                _isDisposed = true;
                try
                {
                    ResetCodec();
                    _codec?.Release();
                    _codec?.Dispose();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error occurred releasing codec with exception :" + e.Message);
                }
                finally
                {
                    _codec = null;
                    MediaCodecCallbackSet = false;
                    _codecConfigured = false;
                }

                _mediaFormat?.Dispose();
                _mediaFormat = null;

                _surface?.Dispose();
                _surface = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void ApplyAspectRatio()
        {
            // The matrix becomes the view's transform, changing only how the texture is displayed;
            // it is reapplied when the surface appears or changes size.
            SetTransform(this.ComputeMatrixBasedOnAspectRatio(_aspectRatio));
        }

        private void ResetCodec()
        {
            // Only a configured codec needs a reset; a newly created one already accepts
            // SetCallback.
            if (!_codecConfigured)
                return;

            _codecConfigured = false;
            try
            {
                _codec?.Reset();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error occurred resetting codec with exception : " + e.Message);
                // If Reset fails, a fresh decoder replaces the codec and the flag is cleared, so
                // the TryStartCodec just after returns without starting. Traced from
                // SetRendererCallback: that method then installs its callback on the new codec,
                // sets the flag and calls TryStartCodec again, which configures and starts it.
                _codec = global::Android.Media.MediaCodec.CreateDecoderByType("video/avc");
                MediaCodecCallbackSet = false;
                TryStartCodec();
            }
        }

        private void TryStartCodec()
        {
            if (!MediaCodecCallbackSet || _surface == null || _codec == null || _isDisposed)
                return;

            try
            {
                if (!_codecConfigured)
                {
                    // Configure binds output to _surface with no crypto and flag 0, which selects
                    // decoding; Start then begins raising the callback's buffer events.
                    _codec.Configure(_mediaFormat, _surface, null, 0);
                    _codec.Start();
                    _codecConfigured = true;
                }
                else
                {
                    // A running decoder is moved to the new surface without being reconfigured,
                    // which happens when the texture was destroyed and created again.
                    _codec.SetOutputSurface(_surface);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error occurred configuring codec with exception : " + e.Message);
            }
        }

        #endregion
    }
}
