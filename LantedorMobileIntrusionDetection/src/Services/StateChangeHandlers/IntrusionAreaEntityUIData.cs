/*
 * Refreshes an intrusion area's map tint after a state change. Alarm state takes priority: while
 * the area is in alarm the tint follows AlarmState, and otherwise it follows ArmingState.
 */
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.RestWrappers.Enumerations;

namespace Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers
{
	public class IntrusionAreaEntityUIData : IntrusionEntityStateUiData
	{
		private IIntrusionAreaEntity _area => _entity as IIntrusionAreaEntity;

		public IntrusionAreaEntityUIData(
			IIntrusionEntityMapObjectViewUpdater viewUpdater,
			IEntity entity,
			System.Collections.Generic.ISet<string> propertyChanges)
			: base(viewUpdater, entity, propertyChanges) { }

		protected override void ApplyToAffectedView(IMapObjectView view)
		{
			// A change to either property recomputes the tint, because which of the two states
			// drives the colour depends on AlarmState.
			if (PropertyDidChange(nameof(IIntrusionAreaEntity.AlarmState)) ||
					PropertyDidChange(nameof(IIntrusionAreaEntity.ArmingState)))
			{
				// The comparison is against the enum name as a string; for example AlarmState
				// "NotInAlarm" falls through to the arming-state tint.
				if (_area.AlarmState != AlarmStateId.NotInAlarm.ToString())
				{
					_viewUpdater.SetTintColorFromStateId<AlarmStateId>(view, _area.AlarmState);
				}
				else
				{
					_viewUpdater.SetTintColorFromStateId<ArmingStateId>(view, _area.ArmingState);
				}
			}
		}
	}
}
