/*
 * Base for the UI update payloads sent when an intrusion entity changes. The Factory picks a
 * subclass from the entity's interface, the payload keeps the entity and its changed property
 * names, and ApplyToAffectedViews runs the subclass's per-view update on each view. Subclasses ask
 * PropertyDidChange, so only the visuals tied to changed properties are touched.
 */
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Events;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers
{
	public abstract class IntrusionEntityStateUiData : IStateUiData
	{
		/// <summary>
		/// Property changes signifying every meaningful intrusion property has changed/needs updating.
		/// </summary>
		public static ISet<string> AllPropertiesChanged { get; private set; } = new HashSet<string>();

		protected readonly IIntrusionEntityMapObjectViewUpdater _viewUpdater;
		protected readonly IEntity _entity;
		private readonly ISet<string> _propertyChanges;

		public class Factory
		{
			private readonly IIntrusionEntityMapObjectViewUpdater _viewUpdater;

			public Factory(IIntrusionEntityMapObjectViewUpdater viewUpdater)
			{
				_viewUpdater = viewUpdater;
			}

			/// <summary>
			/// Checks run in order output, input, area, so an entity matching several interfaces
			/// gets the first matching payload. Any other entity throws.
			/// </summary>
			public IntrusionEntityStateUiData Create(IEntity entity, ISet<string> propertyChanges)
			{
				if (entity is IOutputDeviceEntity)
					return new IntrusionOutputDeviceEntityUIData(_viewUpdater, entity, propertyChanges);
				if (entity is IIntrusionInputDeviceEntity)
					return new IntrusionInputDeviceEntityUIData(_viewUpdater, entity, propertyChanges);
				if (entity is IIntrusionAreaEntity)
					return new IntrusionAreaEntityUIData(_viewUpdater, entity, propertyChanges);

				throw new InvalidOperationException(
					$"Unable to create entity state ui data for entity of type {entity.GetType()}"
				);
			}
		}

		public IntrusionEntityStateUiData(
			IIntrusionEntityMapObjectViewUpdater viewUpdater,
			IEntity entity,
			ISet<string> propertyChanges
		)
		{
			_viewUpdater = viewUpdater;
			_entity = entity;
			_propertyChanges = propertyChanges;
		}

		public void ApplyToAffectedViews(IEnumerable<IMapObjectView> views)
		{
			foreach (IMapObjectView view in views)
			{
				ApplyToAffectedView(view);
			}
		}

		protected abstract void ApplyToAffectedView(IMapObjectView view);

		protected bool IsInitialState() => _propertyChanges == AllPropertiesChanged;

		/// <summary>
		/// On the initial state every property counts as changed. Otherwise a null set would throw
		/// on Contains; the handler drops null sets before a payload is created.
		/// </summary>
		protected bool PropertyDidChange(string property)
		{
			//NOTE Is referenced equals on purpose, use complete property changes state to modify the views on initial state
			//Use specific property changes statesfor software rendering performance purposes.
			return IsInitialState() || _propertyChanges.Contains(property);
		}
	}
}
