/*
 * Event arguments for a timeline update that keep the full event list and also split it into
 * sequences, bookmarks and motions at construction. An event is added to every list whose
 * interface it implements, so one event can appear in several lists, and an event that matches
 * none appears only in Events.
 */
using System;
using System.Collections.Generic;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    public class TimelineUpdateEventArgs : EventArgs
    {
        public IDateTimeRange Range { get; }
        public List<ITimelineEvent> Events { get; }
        public List<ISequenceEvent> Sequences { get; }
        public List<IBookmarkEvent> Bookmarks { get; }
        public List<IMotionEvent> Motions { get; }

        public TimelineUpdateEventArgs(IDateTimeRange range, List<ITimelineEvent> events)
        {
            Range = range;
            Events = events;
            Sequences = new List<ISequenceEvent>();
            Bookmarks = new List<IBookmarkEvent>();
            Motions = new List<IMotionEvent>();

            // A null events list throws NullReferenceException here.
            foreach (ITimelineEvent timelineEvent in events)
            {
                if (timelineEvent is ISequenceEvent)
                    Sequences.Add(timelineEvent as SequenceEvent);

                if (timelineEvent is IBookmarkEvent)
                    Bookmarks.Add(timelineEvent as BookmarkEvent);

                if (timelineEvent is IMotionEvent)
                    Motions.Add(timelineEvent as MotionEvent);
            }
        }
    }
}
