// A stand-in for FFImageLoading.Work: an image task that reads its stream, measures the image
// with SkiaSharp and hands the picture to a view of this machine.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;

namespace FFImageLoading.Work
{
    public enum LoadingResult
    {
        MemoryCache,
        DiskCache,
        Stream
    }

    public class ImageInformation
    {
        public int OriginalWidth { get; set; }

        public int OriginalHeight { get; set; }
    }

    public class TaskParameter
    {
        readonly Func<CancellationToken, Task<Stream>> _stream;
        Action<ImageInformation, LoadingResult> _success;

        internal TaskParameter(Func<CancellationToken, Task<Stream>> stream) => _stream = stream;

        /// <summary>Views of this machine show an image at once, so there is no fade to set.</summary>
        public TaskParameter FadeAnimation(bool enabled) => this;

        public TaskParameter Success(Action<ImageInformation, LoadingResult> success)
        {
            _success = success;
            return this;
        }

        /// <summary>
        /// Reads the image, gives its stream to the view and then reports its size. A stream that
        /// holds no image is not shown and reports nothing.
        /// </summary>
        public async Task Into(Action<Stream> view, CancellationToken token = default)
        {
            using var stream = await _stream(token).ConfigureAwait(false);
            if (stream == null)
                return;

            var content = new MemoryStream();
            await stream.CopyToAsync(content, token).ConfigureAwait(false);
            content.Position = 0;

            ImageInformation information;
            using (var codec = SKCodec.Create(new MemoryStream(content.ToArray(), false)))
            {
                if (codec == null)
                    return;
                information = new ImageInformation { OriginalWidth = codec.Info.Width, OriginalHeight = codec.Info.Height };
            }

            view(content);
            _success?.Invoke(information, LoadingResult.Stream);
        }
    }
}
