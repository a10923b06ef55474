using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Provides access to the properties of an incident management role.
    /// </summary>
    public class IncidentManagementRoleEntity: RoleEntity, IIncidentManagementRoleEntity
    {
        /// <summary>
        /// The class adds no fields of its own beyond those of RoleEntity.
        /// </summary>
        public IncidentManagementRoleEntity()
        {
        }

        /// <summary>
        /// Wraps an existing entity so it can be used as an incident management role.
        /// </summary>
        public IncidentManagementRoleEntity(IEntity source):base(source)
        {
        }
    }
}
