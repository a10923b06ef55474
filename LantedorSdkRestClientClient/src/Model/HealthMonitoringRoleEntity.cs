using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// A role that let you monitor the status of a system using alarms and reports.
    /// </summary>
    public class HealthMonitoringRoleEntity: RoleEntity, IHealthMonitoringRoleEntity
    {
        /// <summary>
        /// The class adds no fields of its own, so it exposes only what RoleEntity provides.
        /// </summary>
        public HealthMonitoringRoleEntity()
        {
        }

        /// <summary>
        /// Wraps an existing entity so it can be used as a health monitoring role.
        /// </summary>
        public HealthMonitoringRoleEntity(IEntity source):base(source)
        {
        }
    }
}
