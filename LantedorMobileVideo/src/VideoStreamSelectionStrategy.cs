namespace Lantedor.Mobile.Video {
    /// <summary>
    /// Defines the video stream selection strategy.
    /// </summary>
    public enum VideoStreamSelectionStrategy {
        /// <summary>
        /// Lowest forces the lowest stream instead of a choice based on network conditions.
        /// </summary>
        Automatic,
        Lowest
    }
}
