/*
 * Represents a bookmark as a point on the timeline, with start and end at the same instant, plus a
 * free-text detail string that takes part in equality, hashing and display.
 */
using System;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    public class BookmarkEvent : TimelineEvent, IBookmarkEvent
    {
        public string Details { get; }

        public BookmarkEvent(DateTime eventTime, string details)
            : base(new DateTimeRange(eventTime, eventTime), SignalREvent.TimelineEventKind.Bookmark) //the end time is the same as event time
        {
            Details = details;
        }

        public override string ToString()
        {
            return "Bookmark " + EventTime.ToString("u") + " - Message: " + Details;
        }

        public bool Equals(IBookmarkEvent other)
        {
            // Two bookmarks at the same time but with different Details are unequal; string.Equals
            // treats two null texts as equal.
            return base.Equals(other) && string.Equals(Details, other?.Details);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IBookmarkEvent;
            if (other != null)
            {
                return Equals(other);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // A null Details contributes 0, leaving the base hash unchanged.
            return base.GetHashCode() ^ (Details != null ? Details.GetHashCode() : 0);
        }
    }
}
