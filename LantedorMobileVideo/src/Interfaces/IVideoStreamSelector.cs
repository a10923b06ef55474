using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.VideoClientImplementations;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Represents a video stream selector (stream like camera or avigilon).
    /// </summary>
    public interface IVideoStreamSelector {
        /// <summary>
        /// Gets a boolean indicating if it has at least one stream format that is both supported on SC and mob app.
        /// </summary>
        bool HasValidStreamFormat { get; }

        /// <summary>
        /// Gets the max frame rate.
        /// </summary>
        double MaxFrameRate { get; }

        /// <summary>
        /// Gets the video stream selection strategy.
        /// </summary>
        VideoStreamSelectionStrategy VideoStreamSelectionStrategy { get; }
        
        /// <summary>
        /// Occurs when <see cref="HasValidStreamFormat"/> property has its value changed.
        /// </summary>
        event EventHandler<bool> HasValidStreamFormatChanged;

        /// <summary>
        /// Gets the current stream metadata that's in use by video feed.
        /// </summary>
        VideoMetadata? CurrentStreamMetadata { get; }

        /// <summary>
        /// Occurs when <see cref="CurrentStreamMetadata"/> is initialized or have it's value changed.
        /// </summary>
        event EventHandler<VideoMetadata?> CurrentStreamMetadataChanged;

        /// <summary>
        /// Occurs when <see cref="VideoStreamSelectionStrategy.Automatic"/> is not possible for <see cref="SelectStreamBasedOn"/>.
        /// </summary>
        event EventHandler AutomaticStreamSelectionUnavailable;

        /// <summary>
        /// Occurs when <see cref="VideoFeedStartSourceError"/> are encountered while starting the source.
        /// </summary>
        event EventHandler<VideoFeedStartSourceError> StartSourceExceptionThrown;

        /// <summary>
        /// Gets the source id of the video stream used by this <see cref="IVideoFeed"/>.
        /// This value could be also be seen as the source id of the last loaded video source given to <see cref="SetVideoSource"/> or  <see cref="LoadVideoSourceAsync"/>.
        /// </summary>
        Guid VideoSourceId { get; }

        /// <summary>
        /// Occurs when a video source has been loaded (by calling <see cref="LoadVideoSourceAsync"/> or <see cref="SetVideoSource"/>).
        /// </summary>
        event EventHandler<Guid> VideoSourceLoaded;

        /// <summary>
        /// Sets the video source id.
        /// </summary>
        /// <param name="videoSourceId">The video source identifier.</param>
        void SetVideoSource(Guid videoSourceId);

        /// <summary>
        /// Asynchronously loads the video source who's id has previously been set by <see cref="SetVideoSource"/>.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task LoadVideoSourceAsync(CancellationToken? cancellationToken = null);

        /// <summary>
        /// Configures this video stream selector.
        /// This method will select a stream url based on heuristic computed with provided data and network conditions.
        /// </summary>
        void SelectStreamBasedOn(VideoStreamSelectionStrategy? videoStreamSelectionStrategy = null,
            double? maxFrameRate = null);
    }
}
