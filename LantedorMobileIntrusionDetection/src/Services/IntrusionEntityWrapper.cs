using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.RestWrappers.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
	/// <summary>
	/// Implementation of <see cref="IIntrusionEntityWrapper"/> interface.
	/// </summary>
	/// <seealso cref="IIntrusionEntityWrapper" />
	internal class IntrusionEntityWrapper : IIntrusionEntityWrapper
	{
		private readonly IIntrusionEntityFilter _intrusionEntityFilter;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntrusionEntityWrapper"/> class.
		/// </summary>
		/// <param name="intrusionEntityFilter">The intrusion entity filter.</param>
		public IntrusionEntityWrapper(IIntrusionEntityFilter intrusionEntityFilter)
		{
			_intrusionEntityFilter = intrusionEntityFilter;
		}

		/// <summary>
		/// Wrap the specified entities as the mobile app sees it.
		/// </summary>
		/// <param name="entities">The entities to wrap.</param>
		/// <returns>
		/// A collection of wrapped entities
		/// </returns>
		public IEnumerable<IEntity> Wrap(IEnumerable<IEntity> entities)
		{
			// Order of output follows the groups, areas first, then input devices, then outputs,
			// not the order of the input sequence.
			IDictionary<Workspace.EntitySynchronization.Criteria.EntityCriteria, IList<IEntity>> groups = _intrusionEntityFilter.FilterAndGroup(entities);
			List<IEntity> wrappedEntities = new List<IEntity>();

			foreach (IEntity entity in groups[_intrusionEntityFilter.IntrusionAreaEntityFilter])
			{
				// Already wrapped entities are reused rather than wrapped twice.
				IntrusionAreaEntityWrapper wrapper = entity as IntrusionAreaEntityWrapper ?? new IntrusionAreaEntityWrapper(entity as IIntrusionAreaEntity);
				wrappedEntities.Add(wrapper);
			}

			foreach (IEntity entity in groups[_intrusionEntityFilter.IntrusionInputDeviceEntityFilter])
			{
				// A plain entity that is not yet an input device interface is first converted to
				// IntrusionInputDeviceEntity before wrapping.
				IntrusionInputDeviceEntityWrapper wrapper = (entity as IntrusionInputDeviceEntityWrapper)
					?? new IntrusionInputDeviceEntityWrapper(entity as IIntrusionInputDeviceEntity ?? new IntrusionInputDeviceEntity(entity));

				wrappedEntities.Add(wrapper);
			}

			foreach (IEntity entity in groups[_intrusionEntityFilter.IntrusionOutputDeviceEntityFilter])
			{
				IntrusionOutputDeviceEntityWrapper wrapper = (entity as IntrusionOutputDeviceEntityWrapper)
					?? new IntrusionOutputDeviceEntityWrapper(entity as IOutputDeviceEntity ?? new OutputDeviceEntity(entity), null);

				wrappedEntities.Add(wrapper);
			}

			return wrappedEntities;
		}

		/// <summary>
		/// Wrap the specified entity as the mobile app sees it.
		/// </summary>
		/// <param name="entity">The entity to wrap.</param>
		/// <returns>
		/// A wrapped entity
		/// </returns>
		public IEntity Wrap(IEntity entity)
		{
			// Returns null when the entity falls in no intrusion group.
			return Wrap(new[] { entity }).FirstOrDefault();
		}
	}
}
