using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Video
{
    /// <summary>
    /// Common interface for video decoding.
    /// </summary>
    internal interface IVideoDecoder : IDisposable
    {
        /// <summary>
        /// Occurs when the rendering surface is ready.
        /// </summary>
        event EventHandler<INativeVideoRenderer> RenderingSurfaceReady;

        /// <summary>
        /// Occurs when the resolution has changed.
        /// </summary>
        event EventHandler<Size> ResolutionChanged;

        /// <summary>
        /// Decodes the video data.
        /// </summary>
        /// <param name="videoData">The video data.</param>
        void Decode(IVideoData videoData);
    }
}
