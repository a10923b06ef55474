using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Video
{
    /// <summary>
    /// Defines a util class that renders decompressed video frames.
    /// </summary>
    public interface IVideoRenderer : IDisposable
    {
        /// <summary>
        /// Size of the rendered video; ResolutionChanged is raised when it changes.
        /// </summary>
        Size Resolution { get; }

        void Flush();

        void Render(IVideoData data);

        /// <summary>
        /// Asynchronous: the image arrives through SnapshotReceived.
        /// </summary>
        void RequestSnapshot();

        void SetAspectRatio(double aspectRatio);

        event EventHandler<Size> ResolutionChanged;

        event EventHandler<byte[]> SnapshotReceived;
    }
}
