using Prism.Events;

namespace Lantedor.Mobile.Core.Events
{
    /// <summary>
    /// The app's event aggregator, with the thread options its subscribers name.
    /// </summary>
    public class EventAggregator : Prism.Events.EventAggregator, IEventAggregator
    {
        public const ThreadOption CallOnUIThread = ThreadOption.UIThread;
        public const ThreadOption CallOnBackgroundThread = ThreadOption.BackgroundThread;
        public const ThreadOption CallOnPublisherThread = ThreadOption.PublisherThread;
    }
}
