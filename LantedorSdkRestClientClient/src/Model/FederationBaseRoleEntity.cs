using System;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Provides access to the read-only properties of a federation task.
    /// </summary>
    public class FederationBaseRoleEntity: RoleEntity, IFederationBaseRoleEntity
    {
        /// <summary>
        /// The default parent area for the federated entities.
        /// </summary>
        [Field] public Guid DefaultParentArea { get => GetField<Guid>(); set => SetField(value); }
        /// <summary>
        /// Indicates if the user has the permission to play back archives in the federated site. This is predicated on Streaming Playback enabled in the client section of the system configuration tool.
        /// </summary>
        [Field] public bool EnablePlayback { get => GetField<bool>(); set => SetField(value); }
        /// <summary>
        /// The IP address of the federation server.
        /// </summary>
        [Field] public string IP { get => GetField<string>(); set => SetField(value); }
        /// <summary>
        /// The password of the user defined to connect to the federation server.
        /// </summary>
        [Field] public string  Password { get => GetField<string>(); set => SetField(value); }
        /// <summary>
        /// The port used to connect to the federation server.
        /// </summary>
        [Field] public int Port { get => GetField<int>(); set => SetField(value); }
        /// <summary>
        /// A string representation of the federation status. For example, if the status is -1572153343 then the description will be "Warning: The time on the local server does not match the time on the federation server.".
        /// </summary>
        [Field] public string StatusDescription { get => GetField(); }
        /// <summary>
        /// The version of the streaming configured for the federation.
        /// </summary>
        [Field] public int StreamingVersion { get => GetField<int>();  }
        /// <summary>
        /// The name of the user defined to connect to the federation server.
        /// </summary>
        [Field] public string Username { get => GetField<string>(); set => SetField(value); }

        /// <summary>
        /// Creates an empty federation role entity.
        /// </summary>
        public FederationBaseRoleEntity()
        {
        }

        /// <summary>
        /// Wraps an existing entity so its fields can be read as a federation role.
        /// </summary>
        public FederationBaseRoleEntity(IEntity source):base(source)
        {
        }
    }
}
