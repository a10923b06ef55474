// A stand-in for 015's video decoder factory (MediaCodec and an ImageView, which don't run here):
// the JPEG frames of the media gateway go through the app's own MJPEG decoder into a view of this
// machine that decodes each one with SkiaSharp and counts the frames it shows. The screen prints a
// video player as a line with its frame size and that count.
using System;
using System.Threading;
using FFImageLoading.Work;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.UI.Core.Video.MJPEG;
using SkiaSharp;

namespace AndroidHost
{
    internal sealed class VideoDecoderFactoryStandIn : IVideoDecoderFactory
    {
        public IVideoDecoder Create(VideoCompression videoCodec)
        {
            // The media gateway of this machine sends JPEG frames alone.
            if (videoCodec == VideoCompression.MJPEG)
                return new MJPEGDecoder<FrameView>();
            throw new NotImplementedException();
        }

        /// <summary>
        /// The line a video player prints as: the size of its frames and how many were shown.
        /// </summary>
        public static string Describe(GenVideoPlayer player)
        {
            var view = player.VideoRenderer as FrameView;
            return $"video {player.Resolution.Width}x{player.Resolution.Height}, {view?.FramesShown ?? 0} frames shown";
        }

        /// <summary>
        /// Holds the last frame decoded, as the Android view holds its bitmap.
        /// </summary>
        internal sealed class FrameView : IMJPEGVideoRenderer
        {
            private int _framesShown;
            private SKBitmap _frame;

            public int FramesShown => _framesShown;

            public void LoadImage(TaskParameter imageLoadingTask)
            {
                _ = imageLoadingTask.Into(stream =>
                {
                    var frame = SKBitmap.Decode(stream);
                    if (frame == null)
                        return;
                    Interlocked.Exchange(ref _frame, frame)?.Dispose();
                    Interlocked.Increment(ref _framesShown);
                });
            }

            public byte[] GetImageByteArray()
            {
                using var image = SKImage.FromBitmap(_frame);
                using var data = image?.Encode(SKEncodedImageFormat.Jpeg, 90);
                return data?.ToArray();
            }

            public void SetAspectRatio(double aspectRatio)
            {
            }
        }
    }
}
