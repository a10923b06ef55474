/*
 * A timeline span of recorded video, adding nothing to TimelineEvent but its fixed kind.
 */
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// A span of recorded video.
    /// </summary>
    public class SequenceEvent : TimelineEvent, ISequenceEvent
    {
        /// <summary>
        /// Always passes RecordingSequence as the kind; EventFest also builds this for any kind it
        /// does not recognize.
        /// </summary>
        public SequenceEvent(IDateTimeRange range)
            : base(range, SignalREvent.TimelineEventKind.RecordingSequence)
        {
        }
    }
}
