/*
 * Feeds three JPEG frames to the MJPEG decoder and checks that each one reaches the renderer the
 * decoder creates, while ResolutionChanged fires only when the frame size differs from the last
 * one. The test renderer keeps each image load task and decodes the loaded stream to record its
 * height.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FFImageLoading.Work;
using Lantedor.Mobile.UI.Core.Video.MJPEG;
using Lantedor.Tests.MobileCore;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.MobileUICore
{
    public class MJPEGDecoderTests
    {
        [Fact]
        public async Task EachFrameIsShownAndOnlySizeChangesAreReported()
        {
            FormsPlatform.Init();
            var decoder = new MJPEGDecoder<FrameRenderer>();
            FrameRenderer renderer = null;
            var sizes = new List<Size>();
            decoder.RenderingSurfaceReady += (s, r) => renderer = (FrameRenderer)r;
            decoder.ResolutionChanged += (s, size) => sizes.Add(size);

            // The first frame builds the renderer and is then shown on it.
            decoder.Decode(new MJPEGVideoData(Jpeg(320, 240)));
            decoder.Decode(new MJPEGVideoData(Jpeg(320, 240)));
            decoder.Decode(new MJPEGVideoData(Jpeg(640, 480)));
            // The loads finish asynchronously, so the recorded heights are complete only once
            // every task is done.
            await Task.WhenAll(renderer.Loads);

            Assert.Equal(new[] { 240, 240, 480 }, renderer.Heights);
            // The second 320x240 frame matches the first, so only two sizes are reported.
            Assert.Equal(new[] { new Size(320, 240), new Size(640, 480) }, sizes);
        }

        /// <summary>
        /// Encodes a bitmap of the given size, filled with one color, as a JPEG at quality 80; only
        /// its dimensions matter to the test.
        /// </summary>
        private static byte[] Jpeg(int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Teal);
            using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 80);
            return data.ToArray();
        }

        private sealed class FrameRenderer : IMJPEGVideoRenderer
        {
            public List<Task> Loads { get; } = new List<Task>();

            public List<int> Heights { get; } = new List<int>();

            public void LoadImage(TaskParameter imageLoadingTask)
            {
                Loads.Add(imageLoadingTask.Into(stream =>
                {
                    using var bitmap = SKBitmap.Decode(stream);
                    Heights.Add(bitmap.Height);
                }));
            }

            public byte[] GetImageByteArray() => null;

            public void SetAspectRatio(double aspectRatio)
            {
            }
        }
    }
}
