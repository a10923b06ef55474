using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers
{
	/// <summary>
	/// Base implementation for a state change handler
	/// </summary>
	/// <seealso cref="IEntityStateChangeHandler" />
	public class IntrusionEntityStateChangeHandler : IEntityStateChangeHandler
	{
		private readonly IIntrusionEventPublisher _eventPublisher;
		private readonly IntrusionEntityStateUiData.Factory _stateUiDataFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntrusionEntityStateChangeHandler"/> class.
		/// </summary>
		/// <param name="eventPublisher">Publisher to use when publishing entity UI update events.</param>
		/// <param name="stateUiDataFactory">Entity state ui data factory</param>
		public IntrusionEntityStateChangeHandler(
			IIntrusionEventPublisher eventPublisher,
			IntrusionEntityStateUiData.Factory stateUiDataFactory
		)
		{
			_eventPublisher = eventPublisher;
			_stateUiDataFactory = stateUiDataFactory;
		}

		public void OnEntityStateChange(IEntity entity, ISet<string> propertyChanges)
		{
			// Null or empty change sets publish nothing; the shared AllPropertiesChanged set is
			// empty yet still accepted.
			if (AreValidPropertyChanges(propertyChanges))
			{
				IntrusionEntityStateUiData stateUiData = _stateUiDataFactory.Create(entity, propertyChanges);
				_eventPublisher.PublishEntityUiUpdateEvent(entity.Id, stateUiData);
			}
		}

		private bool AreValidPropertyChanges(ISet<string> propertyChanges)
		{
			if (propertyChanges == null)
			{
				return false;
			}

			//NOTE Reference equality, do not use SetEquals here
			if (propertyChanges == IntrusionEntityStateUiData.AllPropertiesChanged)
			{
				return true;
			}

			//NOTE Ignore any state updates that are not related to any of the visible properties
			return propertyChanges.Count > 0;
		}
	}
}
