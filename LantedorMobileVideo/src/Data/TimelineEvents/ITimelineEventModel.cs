using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Data.TimelineEvents {
    /// <summary>
    /// Timeline event model definition.
    /// </summary>
    public interface ITimelineEventModel : IComparable<ITimelineEventModel>, IEquatable<ITimelineEventModel> {
        /// <summary>
        /// Get the color for the timeline event.
        /// </summary>
        Color Color { get; }
        
        /// <summary>
        /// Gets the details for the timeline event.
        /// </summary>
        string Details { get; }
        
        /// <summary>
        /// Gets the duration for the timeline event.
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// Gets the time related to the timeline event.
        /// This gets the end time of the event. To get the start time of the event, use <see cref="StartTime"/>;
        /// </summary>
        DateTime EndTime { get; }

        /// <summary>
        /// Gets the time related to the timeline event.
        /// This gets the start time of the event. To get the end time of the event, use <see cref="EndTime"/>;
        /// </summary>
        DateTime EventTime { get; }

        /// <summary>
        /// Gets the start time of the event.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the priority at which the event should be displayed on the timeline.
        /// 0 is the highest priority (drawing first, appear last on the timeline)
        /// 100+ are low priority (appear first on the timeline).
        /// </summary>
        /// <remarks>Standard recorded events. (motion, bookmark, analytics) have the priority 1 as the default priority
        /// attribution to events is (sequence, other events, (1)).</remarks>
        int DisplayPriority { get; }
    }
}
