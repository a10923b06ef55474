/*
 * Updates an output device's map view when its output state changes. Only the tint depends on
 * state; the icon is fixed when the view is created.
 */
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.RestWrappers.Enumerations;

namespace Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers
{
	/// <summary>
	/// State UI data for output device entities.
	/// </summary>
	/// <seealso cref="IntrusionEntityStateUiData" />
	public class IntrusionOutputDeviceEntityUIData : IntrusionEntityStateUiData
	{
		private IOutputDeviceEntity _outputDevice => _entity as IOutputDeviceEntity;

		public IntrusionOutputDeviceEntityUIData(
			IIntrusionEntityMapObjectViewUpdater viewUpdater,
			IEntity entity,
			System.Collections.Generic.ISet<string> propertyChanges)
			: base(viewUpdater, entity, propertyChanges) { }

		protected override void ApplyToAffectedView(IMapObjectView view)
		{
			// Any other property in the change set leaves the view untouched. On the initial state
			// the tint is always reapplied.
			if (PropertyDidChange(nameof(IOutputDeviceEntity.OutputState)))
			{
				_viewUpdater.SetTintColorFromStateId<OutputStateId>(view, _outputDevice.OutputState);
			}
		}
	}
}
