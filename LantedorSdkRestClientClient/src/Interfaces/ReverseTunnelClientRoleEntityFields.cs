namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ReverseTunnelClientRoleEntityFields
    /// </summary>
    public class ReverseTunnelClientRoleEntityFields : RoleEntityFields
    {
        /// <summary> The EncryptionModeField </summary>
        public const string EncryptionModeField = "EncryptionMode";

        /// <summary> The KeyFileField </summary>
        public const string KeyFileField = "KeyFile";

        /// <summary> The RemoteEncryptionModeField </summary>
        public const string RemoteEncryptionModeField = "RemoteEncryptionMode";
        /// <summary>
        /// Constructor
        /// </summary>
        public ReverseTunnelClientRoleEntityFields()
        { }

    }
}
