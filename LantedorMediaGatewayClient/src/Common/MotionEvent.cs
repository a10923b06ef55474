using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// A span of motion, with the amount of motion seen.
    /// </summary>
    public class MotionEvent : TimelineEvent, IMotionEvent
    {
        public int Value { get; }

        public MotionEvent(IDateTimeRange range, int value)
            : base(range, SignalREvent.TimelineEventKind.Motion)
        {
            Value = value;
        }
    }
}
