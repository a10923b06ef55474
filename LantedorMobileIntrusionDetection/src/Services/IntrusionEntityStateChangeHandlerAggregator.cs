using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.EntitySynchronization.Criteria;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using static Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers.IntrusionEntityStateUiData;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
	/// <summary>
	/// Aggregates all intrusion related entity state change notification handlers for an <see cref="IEntityStateChangeNotifier"/>
	/// </summary>
	internal class IntrusionEntityStateChangeHandlerAggregator : EntityStateChangeHandlerAggregator, IIntrusionEntityStateChangeHandlerAggregator
	{
		private readonly IIntrusionEntityMapObjectViewUpdater _viewUpdater;
		private readonly Factory _stateUiDataFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntrusionEntityStateChangeHandlerAggregator"/> class.
		/// </summary>
		/// <param name="eventPublisher">Publisher to use when publishing entity UI update events.</param>
		/// <param name="intrusionEntityFilter">The intrusion entity filter.</param>
		/// <param name="viewUpdater">Entity view updater.</param>
		public IntrusionEntityStateChangeHandlerAggregator(IIntrusionEventPublisher eventPublisher, IIntrusionEntityFilter intrusionEntityFilter, IIntrusionEntityMapObjectViewUpdater viewUpdater)
		{
			_viewUpdater = viewUpdater;
			// The factory shares the same view updater, so UI data built later tints views through
			// the same instance.
			_stateUiDataFactory = new Factory(viewUpdater);

			// One handler instance serves all three filters; the factory it holds picks the UI
			// data type per entity at call time.
			IntrusionEntityStateChangeHandler handler = new IntrusionEntityStateChangeHandler(eventPublisher, _stateUiDataFactory);
			Register(intrusionEntityFilter.IntrusionAreaEntityFilter, handler);
			Register(intrusionEntityFilter.IntrusionOutputDeviceEntityFilter, handler);
			Register(intrusionEntityFilter.IntrusionInputDeviceEntityFilter, handler);
		}

		/// <summary>
		/// Explicit implementation so callers holding the intrusion interface reach the base
		/// dispatch without exposing it on the class surface.
		/// </summary>
		void IIntrusionEntityStateChangeHandlerAggregator.OnStateChange(object sender, Workspace.EntitySynchronization.StateChange.MeaningfulEntityStateChangeEventArgs eventArgs)
		{
			base.OnStateChange(sender, eventArgs);
		}
	}
}
