/*
 * Exposes a reverse-tunnel client role's fields through RoleEntity's field storage, where only
 * EncryptionMode has a setter.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class ReverseTunnelClientRoleEntity : RoleEntity, IReverseTunnelClientRoleEntity
    {
        [Field(nameof(EncryptionMode))]
        public string EncryptionMode { get => GetField(); set => SetField(value); }

        [Field(nameof(KeyFile))]
        public string KeyFile => GetField();

        [Field(nameof(RemoteEncryptionMode))]
        public string RemoteEncryptionMode => GetField();

        public ReverseTunnelClientRoleEntity() : base() { }

        /// <summary>
        /// Builds this typed view over an existing entity by handing it to the RoleEntity base
        /// constructor.
        /// </summary>
        public ReverseTunnelClientRoleEntity(IEntity source): base(source) { }
    }
}
