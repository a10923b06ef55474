using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Video.Data.TimelineEvents;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// TimelineEventsReceived carries only the newly received batch; TimelineEvents holds the full
    /// list for the range given to SpecifyTimeRange.
    /// </summary>
    public interface ITimelineEventsSource {
        /// <summary>
        /// Occurs when new timeline events are received.
        /// </summary>
        event EventHandler<IList<ITimelineEventModel>> TimelineEventsReceived;

        /// <summary>
        /// Gets the list containing timeline events.
        /// </summary>
        IList<ITimelineEventModel> TimelineEvents { get; }

        /// <summary>
        /// Gets the information items corresponding to events near the specified time.
        /// </summary>
        /// <param name="time">Time from where the events should be near.</param>
        /// <returns></returns>
        IList<string> GetEventDetailsNear(DateTime time);

        /// <summary>
        /// Specifies the time range for which it is wanted to get timeline events.
        /// </summary>
        Task SpecifyTimeRange(DateTime startTime, TimeSpan duration);
    }
}
