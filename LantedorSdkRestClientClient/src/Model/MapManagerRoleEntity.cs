using System;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// A role that gives access to map management.
    /// </summary>
    public class MapManagerRoleEntity: RoleEntity, IMapManagerRoleEntity
    {
        /// <summary>
        /// Path where files used by map manager role will be stored
        /// </summary>
        [Field] public string CacheLocation { get => GetField<string>(); set => SetField(value); }
        /// <summary>
        /// Web Service Port.
        /// </summary>
        [Field] public int ConnectionPort { get => GetField<int>(); set => SetField(value); }
        /// <summary>
        /// The default map to selected when the task starts.
        /// </summary>
        [Field] public Guid DefaultMapId { get => GetField<Guid>(); set => SetField(value); }

        /// <summary>
        /// Creates an empty map manager role entity, whose fields are filled by setters or by
        /// deserialization.
        /// </summary>
        public MapManagerRoleEntity()
        {
        }

        /// <summary>
        /// Wraps an existing entity so CacheLocation, ConnectionPort and DefaultMapId can be read
        /// from it.
        /// </summary>
        public MapManagerRoleEntity(IEntity source):base(source)
        {
        }
    }
}
