using System;
using System.ComponentModel;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Interfaces.ViewModels {
    /// <summary>
    /// Interface that defines the Timeline View Model.
    /// <seealso cref="IViewModel"/>
    /// <seealso cref="INotifyPropertyChanged"/>
    /// </summary>
    public interface ITimelineViewModel : IViewModel {
        /// <summary>
        /// Gets or sets the time. Setting the time of the Timeline should go
        /// back to non-interaction mode.
        /// </summary>
        DateTime Time { get; set; }

        /// <summary>
        /// Gets the time span.
        /// </summary>
        TimeSpan TimeSpan { get; }

        /// <summary>
        /// Event raised when the user is no longer being interactive.
        /// It returns the time selected on the timeline.
        /// </summary>
        event EventHandler<DateTime> TimeSelected;

        /// <summary>
        /// Event raised when the user is interacting or not with the timeline.
        /// </summary>
        event EventHandler<bool> IsUserInteracting;
        
        /// <summary>
        /// Supplies the events drawn on the timeline.
        /// </summary>
        void SetTimelineEventsSource(ITimelineEventsSource timelineEventsSource);
    }
}
