/*
 * Watches intrusion areas and intrusion input and output devices for state changes, and hands
 * listeners entities in their wrapped form. The constructor gives the base class criteria naming
 * the six state properties that count as meaningful changes, and registers per-type field masks on
 * the shared entity cache so those fields are fetched. ListenToAsync splits incoming entities with
 * the intrusion filter and subscribes each group with its own flag value. Every change then passes
 * through NotifyListeners, which wraps both the old and new state before the base class dispatches
 * them.
 */
using Lantedor.Mobile.Core.Logging;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.EntitySynchronization.Criteria;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using Lantedor.Workspace.RestWrappers.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
	/// <summary>
	/// Intrusion Entity State Change Notifier implementation.
	/// </summary>
	/// <seealso cref="EntityStateChangeNotifier" />
	/// <seealso cref="IIntrusionEntityStateChangeNotifier" />
	internal class IntrusionEntityStateChangeNotifier : EntityStateChangeNotifier, IIntrusionEntityStateChangeNotifier
	{
		private readonly IIntrusionEntityWrapper _intrusionEntityWrapper;
		private readonly IIntrusionEntityFilter _intrusionEntityFilter;

		/// <summary>
		/// The input-device value differs from the area and output-device values; each is passed to
		/// the base ListenToAsync only for its own group.
		/// </summary>
		internal const uint IntrusionInputDeviceValidFlags = 0x800400u;
		internal const uint IntrusionOutputDeviceValidFlags = 0x400u;
		internal const uint IntrusionAreaValidFlags = 0x400u;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntrusionEntityStateChangeNotifier"/> class.
		/// </summary>
		/// <param name="scClient">The security client.</param>
		/// <param name="intrusionEntityWrapper">The intrusion entity wrapper.</param>
		/// <param name="intrusionEntityFilter">The intrusion entity filter.</param>
		public IntrusionEntityStateChangeNotifier(
			IWorkspaceSecurityCenterClient scClient,
			IIntrusionEntityWrapper intrusionEntityWrapper,
			IIntrusionEntityFilter intrusionEntityFilter)
			: base(scClient, CreateMeaningfulChangeCriteria())
		{
			_intrusionEntityWrapper = intrusionEntityWrapper;
			_intrusionEntityFilter = intrusionEntityFilter;

			// The device mask covers both input and output devices under one "Devices" type, so
			// input and output fields share one list. DeviceType is fetched here but is absent
			// from the change criteria, so a DeviceType change alone is not meaningful.
			_entityCache.AddEntityTypeMask("Devices", new FieldList(
				nameof(IntrusionInputDeviceEntity.DeviceType),
				nameof(IntrusionInputDeviceEntity.AlarmState),
				nameof(IntrusionInputDeviceEntity.BypassedState),
				nameof(IntrusionInputDeviceEntity.InputType),
				nameof(IntrusionInputDeviceEntity.InputState),
				nameof(OutputDeviceEntity.OutputState)
			));

			_entityCache.AddEntityTypeMask("IntrusionAreas", new FieldList(
				nameof(IIntrusionAreaEntity.AlarmState),
				nameof(IIntrusionAreaEntity.ArmingState)
			));
		}

		/// <summary>
		/// Listeners receive entities from the intrusion wrapper, never the raw cache entities. An
		/// entity that matches none of the three filters wraps to null, because Wrap(IEntity)
		/// returns FirstOrDefault of an empty list.
		/// </summary>
		protected override async Task NotifyListeners(IEntity newState, IEntity oldState)
		{
			IEntity wrappedNewState = _intrusionEntityWrapper.Wrap(newState);
			IEntity wrappedOldState = _intrusionEntityWrapper.Wrap(oldState);

			await base.NotifyListeners(wrappedNewState, wrappedOldState);
		}

		/// <summary>
		/// Static because it runs inside the base-constructor call, before any instance field is
		/// set. AlarmState appears twice because areas and input devices each declare it; both
		/// names resolve to the same string.
		/// </summary>
		private static EntityStateChangeCriteria CreateMeaningfulChangeCriteria()
		{
			EntityCriteria criteria = new EntityCriteriaBuilder()
				.WithProperty(nameof(IIntrusionAreaEntity.AlarmState))
				.WithProperty(nameof(IIntrusionAreaEntity.ArmingState))
				.WithProperty(nameof(IntrusionInputDeviceEntity.AlarmState))
				.WithProperty(nameof(IntrusionInputDeviceEntity.BypassedState))
				.WithProperty(nameof(IntrusionInputDeviceEntity.InputState))
				.WithProperty(nameof(OutputDeviceEntity.OutputState))
				.Build();

			return new EntityStateChangeCriteria(criteria);
		}

		/// <summary>
		/// Groups are subscribed one after another (areas, then inputs, then outputs), each awaited
		/// before the next starts.
		/// </summary>
		public async Task ListenToAsync(IEnumerable<IEntity> entities)
		{
			// The three indexer reads below rely on FilterAndGroup returning a key for each
			// filter, even when a group is empty; a missing key makes the IDictionary indexer
			// throw.
			IDictionary<EntityCriteria, IList<IEntity>> groups = _intrusionEntityFilter.FilterAndGroup(entities);
			IList<IEntity> intrusionAreaEntities = groups[_intrusionEntityFilter.IntrusionAreaEntityFilter];
			await ListenToAsync(intrusionAreaEntities, IntrusionAreaValidFlags);
			IList<IEntity> intrusionInputEntities = groups[_intrusionEntityFilter.IntrusionInputDeviceEntityFilter];
			await ListenToAsync(intrusionInputEntities, IntrusionInputDeviceValidFlags);
			IList<IEntity> intrusionOutputEntities = groups[_intrusionEntityFilter.IntrusionOutputDeviceEntityFilter];
			await ListenToAsync(intrusionOutputEntities, IntrusionOutputDeviceValidFlags);
		}
	}
}
