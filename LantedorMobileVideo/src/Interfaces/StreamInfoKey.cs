namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Known stream information key.
    /// </summary>
    public enum StreamInfoKey {
        /// <summary>
        /// Bit rate.
        /// </summary>
        BitRate,

        /// <summary>
        /// Frame rate.
        /// </summary>
        FrameRate,

        /// <summary>
        /// Rendered size.
        /// </summary>
        RenderedSize,

        /// <summary>
        /// Reception delay.
        /// </summary>
        ReceptionDelay,

        /// <summary>
        /// Playback speed.
        /// </summary>
        Speed,

        /// <summary>
        /// Current state of the video.
        /// </summary>
        State,

        /// <summary>
        /// Streaming status.
        /// </summary>
        StreamingStatus,

        /// <summary>
        /// Current stream usage.
        /// </summary>
        StreamUsage,

        /// <summary>
        /// Video format.
        /// </summary>
        VideoFormat
    }
}
