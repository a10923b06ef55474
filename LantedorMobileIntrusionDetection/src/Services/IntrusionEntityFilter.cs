/*
 * Defines three entity criteria that pick out intrusion areas, alarm-panel input devices and
 * alarm-panel output devices. Each criterion is handed to the base EntityFilter through CanMatch.
 * The base filtering and grouping are then exposed through the IIntrusionEntityFilter interface.
 */
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.EntitySynchronization.Criteria;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
    class IntrusionEntityFilter : EntityFilter, IIntrusionEntityFilter
    {
        /// <summary>
        /// FilterAndGroup returns a dictionary keyed by EntityCriteria, so these properties can
        /// serve as the keys for looking up each group.
        /// </summary>
        public EntityCriteria IntrusionAreaEntityFilter { get; }

        public EntityCriteria IntrusionInputDeviceEntityFilter { get; }

        public EntityCriteria IntrusionOutputDeviceEntityFilter { get; }


        public IntrusionEntityFilter()
        {
            IntrusionAreaEntityFilter = new EntityCriteriaBuilder()
                .WithPropertyValue(nameof(IEntity.EntityType), "IntrusionAreas")
                .Build();

            CanMatch(IntrusionAreaEntityFilter);

            // Input and output devices share the Devices entity type and differ only in the
            // DeviceType value.
            IntrusionInputDeviceEntityFilter = new EntityCriteriaBuilder()
                .WithPropertyValue(nameof(IEntity.EntityType), "Devices")
                .WithPropertyValue(nameof(IDeviceEntity.DeviceType), "AlarmPanelInput")
                .Build();

            CanMatch(IntrusionInputDeviceEntityFilter);

            IntrusionOutputDeviceEntityFilter = new EntityCriteriaBuilder()
                .WithPropertyValue(nameof(IEntity.EntityType), "Devices")
                .WithPropertyValue(nameof(IDeviceEntity.DeviceType), "AlarmPanelOutput")
                .Build();

            CanMatch(IntrusionOutputDeviceEntityFilter);
        }

        /// <summary>
        /// Explicit implementations that forward to the base class's FilterAndGroup and Filter.
        /// </summary>
        IDictionary<EntityCriteria, IList<IEntity>> IIntrusionEntityFilter.FilterAndGroup(IEnumerable<IEntity> entities) => FilterAndGroup(entities);

        IEnumerable<IEntity> IIntrusionEntityFilter.Filter(IEnumerable<IEntity> entities) => Filter(entities);
    }
}
