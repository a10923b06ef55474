/*
 * Video view that decodes incoming frames through a decoder made by a factory from
 * DependencyService and takes the decoder's native rendering surface. Render creates the decoder
 * lazily and replaces it whenever the compression of incoming data changes; the decoder reports
 * its surface and resolution through events, which are stored and forwarded. Flush, also used by
 * Dispose, detaches and disposes the decoder and clears surface and resolution, and a later Render
 * starts a new decoder.
 */
using System;
using Xamarin.Forms;
using Lantedor.Mobile.UI.Core.Video;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class GenVideoPlayer : View, IVideoRenderer, IDisposable
    {
        /// <summary>
        /// 16:9, about 1.78, used until SetAspectRatio is called.
        /// </summary>
        internal const double DefaultAspectRatio = 16.0 / 9.0;
        
        private readonly IVideoDecoderFactory _videoDecoderFactory;
        
        internal event EventHandler<object> RenderingViewReady;
        public event EventHandler<Size> ResolutionChanged;
        public event EventHandler<byte[]> SnapshotReceived;
        
        private IVideoDecoder _videoDecoder;
        private VideoCompression _currentCompression;

        private double _aspectRatio = DefaultAspectRatio;

        public Size Resolution { get; private set; } = Size.Zero;

        internal INativeVideoRenderer VideoRenderer { get; private set; }

        public GenVideoPlayer()
        {
            _videoDecoderFactory = DependencyService.Resolve<IVideoDecoderFactory>();
        }

        public void Dispose()
        {
            Flush();
        }

        public void Flush()
        {
            if (_videoDecoder != null)
            {
                _videoDecoder.RenderingSurfaceReady -= OnDecodingSurfaceReady;
                _videoDecoder.ResolutionChanged -= OnDecoderResolutionChanged;
                _videoDecoder.Dispose();
                _videoDecoder = null;
            }

            // With VideoRenderer cleared, snapshots return null until the next decoder reports a
            // surface.
            Resolution = Size.Zero;
            VideoRenderer = null;
        }

        public void Render(IVideoData videoData)
        {
            // A new decoder is made on the first frame or when the compression value differs from
            // the last one; the old decoder is flushed first so its events stop reaching this
            // view.
            if (_videoDecoder == null || videoData.Compression != _currentCompression)
            {
                if (_videoDecoder != null)
                {
                    Flush();
                }

                _currentCompression = videoData.Compression;

                _videoDecoder = _videoDecoderFactory.Create(_currentCompression);
                _videoDecoder.RenderingSurfaceReady += OnDecodingSurfaceReady;
                _videoDecoder.ResolutionChanged += OnDecoderResolutionChanged;
            }

            _videoDecoder?.Decode(videoData);
        }

        public void RequestSnapshot()
        {
            if (VideoRenderer != null)
            {
                byte[] snapshotArgs = null;
                try
                {
                    snapshotArgs = VideoRenderer?.GetImageByteArray();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error trying to get snapshot with exception : " + e.Message);
                }
                // SnapshotReceived is raised in both branches, carrying null when there is no
                // surface or the capture throws, so a requester always gets an answer.
                SnapshotReceived?.Invoke(this, snapshotArgs);
            }
            else
            {
                SnapshotReceived?.Invoke(this, null);
            }
        }

        public void SetAspectRatio(double aspectRatio)
        {
            // The ratio is kept so a surface arriving later from a new decoder gets it too; Flush
            // does not reset it.
            _aspectRatio = aspectRatio;
            VideoRenderer?.SetAspectRatio(_aspectRatio);
        }

        /// <summary>
        /// The stored aspect ratio is applied before RenderingViewReady fires, so listeners get a
        /// surface already configured.
        /// </summary>
        private void OnDecodingSurfaceReady(object sender, INativeVideoRenderer surface)
        {
            VideoRenderer = surface;
            VideoRenderer?.SetAspectRatio(_aspectRatio);
            RenderingViewReady?.Invoke(this, surface);
        }

        private void OnDecoderResolutionChanged(object sender, Size renderedSize)
        {
            // Listeners hear only real changes; since Flush resets Resolution to zero, the first
            // non-zero size from a new decoder is always reported.
            if (!Resolution.Equals(renderedSize))
            {
                Resolution = renderedSize;
                ResolutionChanged?.Invoke(this, renderedSize);
            }
        }
    }
}
