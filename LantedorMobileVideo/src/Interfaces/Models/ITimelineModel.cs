using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Data.TimelineEvents;

namespace Lantedor.Mobile.Video.Interfaces.Models {
    /// <summary>
    /// Interface for the Timeline model object.
    /// <see cref="IModel"/>
    /// <see cref="INotifyPropertyChanged"/>
    /// </summary>
    public interface ITimelineModel : IModel, INotifyPropertyChanged, IDisposable {
        /// <summary>
        /// Gets the current time.
        /// </summary>
        DateTime CurrentTime { get; set; }

        /// <summary>
        /// Gets the time span of the timeline.
        /// </summary>
        TimeSpan TimeSpan { get; set; }

        /// <summary>
        /// Gets the list managed by this model.
        /// </summary>
        IList<ITimelineEventModel> TimelineEvents { get; }

        /// <summary>
        /// Gets the timeline events details near current time.
        /// </summary>
        IList<string> TimelineEventsDetailsNearCurrentTime { get; }

        /// <summary>
        /// Sets the events source.
        /// </summary>
        void SetEventsSource(ITimelineEventsSource timelineEventsSource);
    }
}
