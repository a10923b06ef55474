/*
 * Contract for narrowing entities to intrusion kinds described by three criteria, for areas, input
 * devices and output devices. FilterAndGroup also returns the kept entities keyed by
 * EntityCriteria.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.EntitySynchronization.Criteria;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    internal interface IIntrusionEntityFilter
    {
        EntityCriteria IntrusionAreaEntityFilter { get; }
        EntityCriteria IntrusionInputDeviceEntityFilter { get; }
        EntityCriteria IntrusionOutputDeviceEntityFilter { get; }

        IDictionary<EntityCriteria, IList<IEntity>> FilterAndGroup(IEnumerable<IEntity> entities);

        IEnumerable<IEntity> Filter(IEnumerable<IEntity> entities);
    }
}
