/*
 * Holds the timeline state for a view: the current time, a visible span that defaults to 300
 * seconds, and the events to draw. Setting CurrentTime asks the attached events source for a
 * window centred on that time. The source answers through its TimelineEventsReceived event, and
 * the received list is stored sorted by display priority. The subscription to the source is
 * dropped on pause and restored on resume, and the details near the current time are fetched from
 * the source on each read.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Data.TimelineEvents;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.Video.Models
{
    /// <summary>
    /// Temporary base implementation
    /// </summary>
    public class TimelineModel : ModelBase, ITimelineModel
    {
        private const int TimelineDefaultSpanInSeconds = 300;

        private ITimelineEventsSource _timelineEventsSource;

        private DateTime _currentTime = DateTime.UtcNow;
        /// <inheritdoc/>
        public DateTime CurrentTime
        {
            get => _currentTime;
            // OnCurrentTimeChanged is handed to SetProperty as the change callback; it is what
            // sends range requests to the source.
            set => SetProperty(ref _currentTime, value, OnCurrentTimeChanged);
        }

        private IList<ITimelineEventModel> _timelineEvents = new List<ITimelineEventModel>();
        /// <inheritdoc/>
        public IList<ITimelineEventModel> TimelineEvents
        {
            get => _timelineEvents;
            set => SetProperty(ref _timelineEvents, value);
        }

        /// <inheritdoc/>
        public IList<string> TimelineEventsDetailsNearCurrentTime => _timelineEventsSource?.GetEventDetailsNear(CurrentTime) ?? new List<string>();

        private TimeSpan _timeSpan = TimeSpan.FromSeconds(TimelineDefaultSpanInSeconds);
        /// <inheritdoc/>
        public TimeSpan TimeSpan
        {
            get => _timeSpan;
            set => SetProperty(ref _timeSpan, value);
        }

        /// <summary>
        /// Sets the source from which to get the <see cref="TimelineEvents"/> to display. It
        /// will subscribe to the <see cref="ITimelineEventsSource.TimelineEventsReceived"/> event.
        /// </summary>
        /// <param name="timelineEventsSource">The timeline events source.</param>
        public void SetEventsSource(ITimelineEventsSource timelineEventsSource)
        {
            // Detaching from the previous source first stops it from updating TimelineEvents after
            // the switch.
            UnsubscribeTimelineEventsSource();
            _timelineEventsSource = timelineEventsSource;
            SubscribeTimelineEventsSource();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timelineEventsSource = null;
                TimelineEvents?.Clear();
            }

            base.Dispose(disposing);
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnsubscribeTimelineEventsSource();
        }

        protected override void OnResume()
        {
            base.OnResume();
            SubscribeTimelineEventsSource();
        }

        private void OnTimelineEventsReceived(object sender, IList<ITimelineEventModel> timelineEvents)
        {
            // OrderBy is a stable sort, so events with equal DisplayPriority keep the order the
            // source sent; a null list leaves TimelineEvents null.
            TimelineEvents = timelineEvents?.OrderBy(timelineEvent => timelineEvent.DisplayPriority).ToList();
        }

        private void OnCurrentTimeChanged()
        {
            // TimeSpan here is the property, while MinValue and FromSeconds resolve to the type's
            // static members. Example: with the 300 s default and CurrentTime 12:05:00, halfTime
            // is 150 s, so the source is asked for 300 s starting at 12:02:30. A default
            // CurrentTime skips the request.
            if (TimeSpan != TimeSpan.MinValue && CurrentTime != default)
            {
                TimeSpan halfTime = TimeSpan.FromSeconds(TimeSpan.TotalSeconds / 2);
                DateTime startTime = CurrentTime - halfTime;
                _timelineEventsSource?.SpecifyTimeRange(startTime, TimeSpan);
            }
            // Raised even when no range is requested, because the details getter depends on
            // CurrentTime.
            RaisePropertyChanged(nameof(TimelineEventsDetailsNearCurrentTime));
        }

        private void SubscribeTimelineEventsSource()
        {
            if (_timelineEventsSource != null)
            {
                _timelineEventsSource.TimelineEventsReceived += OnTimelineEventsReceived;
                // The details now come from the newly attached source, so bindings are told to
                // re-read them.
                RaisePropertyChanged(nameof(TimelineEventsDetailsNearCurrentTime));
            }
        }

        private void UnsubscribeTimelineEventsSource()
        {
            if (_timelineEventsSource != null)
            {
                _timelineEventsSource.TimelineEventsReceived -= OnTimelineEventsReceived;
            }
        }
    }
}
