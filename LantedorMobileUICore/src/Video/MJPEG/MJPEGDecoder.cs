/*
 * Shows an MJPEG stream by handing each frame to an FFImageLoading load task on a lazily created
 * renderer. Until the renderer exists, only the latest frame is kept. The renderer is built once
 * on the main thread and announced through RenderingSurfaceReady, and the kept frame is then
 * replayed through Decode. Each successful load reports the image's original size, and
 * ResolutionChanged fires when that size differs from the last one.
 */
using Lantedor.Mobile.UI.Core.Video.H264;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Video.MJPEG
{
    internal class MJPEGDecoder<RendererT> : IVideoDecoder, IDisposable where RendererT : class, IMJPEGVideoRenderer, new()
    {
        #region Private members

        private IMJPEGVideoRenderer _mjpegRenderer;
        private bool _isDisposed = false;
        private bool _buildingSurface = false;
        private Size _resolution = Size.Zero;

        private IVideoData _lastVideoDataReceivedWhileBuildingSurface;

        #endregion

        public event EventHandler<INativeVideoRenderer> RenderingSurfaceReady;
        public event EventHandler<Size> ResolutionChanged;

        public void Decode(IVideoData videoData)
        {
            if (videoData?.RawData == null || _isDisposed)
                return;

            if (_mjpegRenderer == null)
            {
                // Each frame that arrives before the renderer overwrites this, so earlier frames
                // are dropped and only the newest is shown once the renderer is ready.
                _lastVideoDataReceivedWhileBuildingSurface = videoData;

                if (!_buildingSurface)
                {
                    _buildingSurface = true;
                    MainThread.BeginInvokeOnMainThread(() => CreateNativeRenderer());
                }
            }
            else
            {
                var taskParameter = FFImageLoading.ImageService.Instance
                    .LoadStream((token) => GetBitmapStream(token, videoData?.RawData))
                    .FadeAnimation(false)
                    .Success(ComputeResolution);
                _mjpegRenderer?.LoadImage(taskParameter);
            }
        }

        private void ComputeResolution(FFImageLoading.Work.ImageInformation imageSize, FFImageLoading.Work.LoadingResult result)
        {
            // Sizes are taken only from loads that produced an image from the stream or from a
            // cache.
            if (result != FFImageLoading.Work.LoadingResult.Stream &&
                result != FFImageLoading.Work.LoadingResult.MemoryCache &&
                result != FFImageLoading.Work.LoadingResult.DiskCache)
            {
                return;
            }

            var newResolution = new Size(imageSize.OriginalWidth, imageSize.OriginalHeight);

            if (!_resolution.Equals(newResolution))
            {
                _resolution = newResolution;

                ResolutionChanged?.Invoke(this, _resolution);
            }
        }

        private Task<Stream> GetBitmapStream(CancellationToken token, byte[] data)
        {
            // The bytes are already in memory, so an already-completed task is returned and the
            // token is not used.
            var tcs = new TaskCompletionSource<Stream>();
            tcs.TrySetResult(new MemoryStream(data));
            return tcs.Task;
        }

        public void Dispose()
        {
            _isDisposed = true;
            _mjpegRenderer = null;
            _lastVideoDataReceivedWhileBuildingSurface = null;
        }

        private void CreateNativeRenderer()
        {
            if (_isDisposed)
                return;

            _mjpegRenderer = new RendererT();
            RenderingSurfaceReady?.Invoke(this, _mjpegRenderer);
            // Replays, on the main thread, the frame that was kept while the surface was being
            // built.
            Decode(_lastVideoDataReceivedWhileBuildingSurface);
        }
    }
}
