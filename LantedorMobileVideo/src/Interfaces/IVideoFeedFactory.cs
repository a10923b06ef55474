namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Video feed factory definition.
    /// </summary>
    public interface IVideoFeedFactory {
        /// <summary>
        /// Creates a new video feed given the source id and monitoring context.
        /// </summary>
        /// <param name="sourceId">Source id for the new video feed.</param>
        /// <param name="monitoringContext">Monitoring context for the new video feed.</param>
        IVideoFeed Create(System.Guid sourceId, VideoMonitoringContext monitoringContext);
    }
}
