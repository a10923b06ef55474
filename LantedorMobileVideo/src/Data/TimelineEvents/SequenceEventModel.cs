/*
 * A timeline entry for a sequence event, with a display priority of 1 (motion is 2 and bookmark is
 * 3), using the base class's color and equality.
 */
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Mobile.Video.Data.TimelineEvents
{
    public class SequenceEventModel : TimelineEventModelBase
    {
        public override int DisplayPriority => 1;

        public SequenceEventModel(ISequenceEvent sequenceEvent) : base(sequenceEvent)
        {
        }
    }
}
