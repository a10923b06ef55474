namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interface for the ReverseTunnelClient role.
    /// </summary>
    public interface IReverseTunnelClientRoleEntity : IRoleEntity
    {
        /// <summary>
        /// Gets or sets the value of the client side The type of encryption used on the reverse tunnel.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The type of encryption that will be used by the communication channel.
        /// </remarks>
        [Field("EncryptionMode")]
        string EncryptionMode { get; set; }

        /// <summary>
        /// Gets the value of the client side The file that stores a private and public key pair.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The file that stores a private and public key pair.
        /// </remarks>
        [Field("KeyFile")]
        string KeyFile { get; }

        /// <summary>
        /// Gets the value of the client side The type of encryption used on the reverse tunnel by the remote tunnel.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The type of encryption used on the reverse tunnel by the remote tunnel.
        /// </remarks>
        [Field("RemoteEncryptionMode")]
        string RemoteEncryptionMode { get; }
    }
}
