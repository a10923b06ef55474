namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ReverseTunnelServerRoleEntityFields
    /// </summary>
    public class ReverseTunnelServerRoleEntityFields : RoleEntityFields
    {
        /// <summary> The GlobalEncryptionModeField </summary>
        public const string GlobalEncryptionModeField = "GlobalEncryptionMode";

        /// <summary> The GlobalTcpPortRangeEndField </summary>
        public const string GlobalTcpPortRangeEndField = "GlobalTcpPortRangeEnd";

        /// <summary> The GlobalTcpPortRangeStartField </summary>
        public const string GlobalTcpPortRangeStartField = "GlobalTcpPortRangeStart";
        /// <summary>
        /// Constructor
        /// </summary>
        public ReverseTunnelServerRoleEntityFields()
        { }

    }
}
