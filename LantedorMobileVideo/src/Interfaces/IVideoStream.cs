/*
 * Video stream that raises DataReceived with IVideoData, and StreamStarted with no data.
 */
using System;
using Lantedor.Mobile.UI.Core.Video;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Represent video stream.
    /// </summary>
    public interface IVideoStream {
        event EventHandler<IVideoData> DataReceived;
        event EventHandler StreamStarted;
    }
}
