/*
 * Updates an input device's map view from its changed state. Each of three properties drives one
 * visual on its own: InputState sets the tint, BypassedState the bypass mark, and AlarmState the
 * alarm halo.
 */
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.RestWrappers.Enumerations;

namespace Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers
{
	public class IntrusionInputDeviceEntityUIData : IntrusionEntityStateUiData
	{
		private IIntrusionInputDeviceEntity _inputDevice => _entity as IIntrusionInputDeviceEntity;

		public IntrusionInputDeviceEntityUIData(
			IIntrusionEntityMapObjectViewUpdater viewUpdater,
			IEntity entity,
			System.Collections.Generic.ISet<string> propertyChanges)
			: base(viewUpdater, entity, propertyChanges) { }

		/// <summary>
		/// The three checks are independent, so one change may update one, two or all three
		/// visuals. On the initial state all three run, matching what the input-device view
		/// constructor sets apart from the icon.
		/// </summary>
		protected override void ApplyToAffectedView(IMapObjectView view)
		{
			if (PropertyDidChange(nameof(IntrusionInputDeviceEntity.InputState)))
			{
				_viewUpdater.SetTintColorFromStateId<InputStateId>(view, _inputDevice.InputState);
			}

			if (PropertyDidChange(nameof(IntrusionInputDeviceEntity.BypassedState)))
			{
				_viewUpdater.SetBypassFromBypassState(view, _inputDevice.BypassedState);
			}

			if (PropertyDidChange(nameof(IntrusionInputDeviceEntity.AlarmState)))
			{
				_viewUpdater.SetAlarmHaloFromAlarmState(view, _inputDevice.AlarmState);
			}
		}
	}
}
