using System;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Core.Cache;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// A feed combines stream, timing, PTZ, timeline and stream selection for one source; Dispose
    /// releases all of them together.
    /// </summary>
    public interface IVideoFeed : IDisposable, IPTZControl, ITimelineEventsSource, IVideoTimeControl, IVideoStream, IVideoStreamSelector,
        IBehaviorCollection {
        /// <summary>
        /// Gets the cache which can be used to store more data about the feed.
        /// </summary>
        /// <remarks>This could be useful to store images or any other kind of data about the entity.
        /// One of the main advantages of using this cache is that everything that get's stored here
        /// will never get lost, even when the feed changes fps, resolution or paused/stopped.</remarks>
        ICache Cache { get; }

        /// <summary>
        /// Gets the stream information.
        /// </summary>
        IVideoStreamInfo StreamInfo { get; }
    }
}
