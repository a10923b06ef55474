using Prism.Events;

namespace Lantedor.Mobile.Core.Events
{
    /// <summary>
    /// An event sent through the event aggregator to every subscriber, with no payload.
    /// </summary>
    public class BroadcastEvent : PubSubEvent
    {
    }

    /// <summary>
    /// An event sent through the event aggregator to every subscriber, with its payload.
    /// </summary>
    public class BroadcastEvent<TPayload> : PubSubEvent<TPayload>
    {
    }
}
