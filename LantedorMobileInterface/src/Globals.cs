using System;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Mobile Server requests
    /// </summary>
    public class Globals
    {
        #region Requests name

        /// <summary>Get Current Load</summary>
        public const string GetCurrentLoadRequest = "GetCurrentLoad";
        /// <summary>List set of certificate for mobile server</summary>
        public const string ListServerCertificatesRequest = "ListServerCertificates";
        /// <summary>Register feature request</summary>
        public const string RegisterFeaturesRequest = "RegisterFeatures";
        /// <summary>Unregister feature request</summary>
        public const string UnregisterFeaturesRequest = "UnregisterFeaturesRequest";
        /// <summary>Send notification to mobile</summary>
        public const string SendNotificationsRequest = "SendNotificationsRequest";
        /// <summary>Kick user request</summary>
        public const string KickApplicationRequest = "KickApplicationRequest";

        /// <summary>Close all connections request on video and media gateway</summary>
        public const string DisconnectAllVideoConnectionRequest = "DisconnectAllVideoConnectionRequest";
        
        /// <summary>Get video agent sessions request</summary>
        public const string GetVideoSessionsRequest = "GetVideoSessionsRequest";
        /// <summary>Get video master sessions request</summary>
        public const string GetVideoMasterSessionsRequest = "GetVideoMasterSessionsRequest";
        /// <summary>Get video status request</summary>
        public const string GetVideoStatusRequest = "GetVideoStatusRequest";
        /// <summary>Get client sesions for client agent request</summary>
        public const string GetMobileSessions = "GetMobileSessions";
        /// <summary>Get role status request</summary>
        public const string GetRoleStatusRequest = "GetRoleStatusRequest";
        /// <summary>Get console status request</summary>
        public const string GetConsoleStatusRequest = "GetConsoleStatusRequest";
        /// <summary>Execute a debug command request</summary>
        public const string ExecuteDebugCommandRequest = "ExecuteDebugCommandRequest";
        #endregion

        #region Http headers
        /// <summary>
        /// Header names are matched as exact strings between mobile clients and the server, so
        /// renaming one breaks clients built against the old value.
        /// </summary>
        public const string AuthorizationHeader = "Authorization";
        /// <summary>
        /// Header a client sends to mark a connection as a test connection.
        /// </summary>
        public const string SignalRConnectionTestHeader = "ConnectionTest";
        public const string MobileUniqueDeviceIdHeader = "MobileUniqueDeviceIdHeader";
        public const string MobileMachineNameHeader = "MobileMachineNameHeader";
        /// <summary>
        /// The X-ReverseProxy headers let a proxy in front of the server report itself and the
        /// original caller's IP, which the server would otherwise see as the proxy address.
        /// </summary>
        public const string XReverseProxyHeader = "X-ReverseProxy";
        public const string XReverseProxyRemoteIpHeader = "X-ReverseProxy-RemoteIP";
        /// <summary>
        /// The client application version and the server application version are sent in two
        /// separate headers so each side can check the other.
        /// </summary>
        public const string MobileApplicationVersionHeader = "MobileApplicationVersionHeader";
        public const string MobileServerApplicationVersionHeader = "MobileServerApplicationVersionHeader";
        #endregion

        #region Internal settings
        /// <summary>
        /// These are internal setting keys, looked up by name, so the strings must stay in step
        /// with wherever the settings are stored.
        /// </summary>
        public const string AllowRedirectionSetting = "AllowRedirection";
        public const string MaxLocalConnectionSetting = "MaxLocalConnection";
        public const string VirtualChildQuerySetting = "VirtualChildQuery";
        public const string SessionTimeoutSetting = "SessionTimeout";
        #endregion

        #region Plugin Guids

        /// <summary>
        /// Push notications manager guid.
        /// </summary>
        public static Guid PushNotificationManagerId = new Guid("46890FE3-FE5E-48E0-B665-E5DDA45A045A");

        /// <summary>
        /// Client's session manager guid.
        /// </summary>
        public static Guid ClientSessionManagerId = new Guid("1D2B874D-3CA2-40D4-B4AD-7300C0736403");
        #endregion
    }
}
