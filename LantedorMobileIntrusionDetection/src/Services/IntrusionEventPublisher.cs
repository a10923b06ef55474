using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Workspace.Events;
using System;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
	/// <summary>
	/// IIntrusionEvent provider implementation, to be used to request event related actions.
	/// </summary>
	/// <seealso cref="IIntrusionEventPublisher" />
	internal class IntrusionEventPublisher : IIntrusionEventPublisher
	{
		private readonly IEventAggregator _eventAggregator;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntrusionEventPublisher"/> class.
		/// </summary>
		/// <param name="eventAggregator">The event aggregator.</param>
		public IntrusionEventPublisher(IEventAggregator eventAggregator)
		{
			_eventAggregator = eventAggregator;
		}

		/// <summary>
		/// Publishes the entity UI update event.
		/// </summary>
		/// <param name="entityId">The entity unique identifier.</param>
		/// <param name="data">The state UI data.</param>
		public void PublishEntityUiUpdateEvent(Guid entityId, IStateUiData data)
		{
			//NOTE defensive programming, event aggregator may be null in test context
			_eventAggregator?.GetEvent<StateUiUpdateEvent>()?.Publish(new EntityStateUiPayload(entityId, data));
		}
	}
}
