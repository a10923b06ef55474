using System;

namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// Something shown on a camera's timeline: a recording sequence, a bookmark or motion.
    /// </summary>
    public interface ITimelineEvent
    {
        DateTime EventTime { get; }
        TimeSpan Duration { get; }
        IDateTimeRange Range { get; }
    }

    public interface ISequenceEvent : ITimelineEvent
    {
    }

    public interface IBookmarkEvent : ITimelineEvent
    {
        string Details { get; }
    }

    public interface IMotionEvent : ITimelineEvent
    {
        int Value { get; }
    }
}
