namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The WebClientRoleEntityFields
    /// </summary>
    public class WebClientRoleEntityFields : PluginRoleEntityFields
    {
        /// <summary> The ExportFolderField </summary>
        public const string ExportFolderField = "ExportFolder";

        /// <summary> The HttpPortField </summary>
        public const string HttpPortField = "HttpPort";

        /// <summary> The HttpsPortField </summary>
        public const string HttpsPortField = "HttpsPort";

        /// <summary> The UseDefaultWebServerPortField </summary>
        public const string UseDefaultWebServerPortField = "UseDefaultWebServerPort";

        /// <summary> The UseInfiniteSessionsField </summary>
        public const string UseInfiniteSessionsField = "UseInfiniteSessions";

        /// <summary> The WebAddressField </summary>
        public const string WebAddressField = "WebAddress";
        /// <summary>
        /// Constructor
        /// </summary>
        public WebClientRoleEntityFields()
        { }

    }
}
