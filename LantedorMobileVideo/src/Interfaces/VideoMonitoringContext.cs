using Lantedor.Workspace.Attributes;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Monitoring context of the video.
    /// </summary>
    public enum VideoMonitoringContext {
        /// <summary>
        /// Tells the factory where the feed is shown so it can adapt the stream.
        /// </summary>
        Drawer,
        MultiVideo,
        PictureInPicture,
        Single
    }
}
