/*
 * Prism event aggregator, with GetEvent limited to constructible EventBase types.
 */
using Prism.Events;

namespace Lantedor.Mobile.Core.Events
{
    public interface IEventAggregator : Prism.Events.IEventAggregator
    {
        TEventType GetEvent<TEventType>()
            where TEventType : EventBase, new();
    }
}
