using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Newtonsoft.Json;
using System;

namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>
    /// Mobile config
    /// </summary>
    public class MobileConfig : RestRoleConfigToolData
    {
        #region Mobile server properties
        /// <summary>Version</summary>
        [RestParameterProperty(true)]
        public RestVersion Version { get; set; } = new RestVersion() { Major = 1, Minor = 0, Build = 0, Revision = 0 };

        /// <summary>URL subpath on http(s)</summary>
        [RestParameterProperty(true)]
        public string ApplicationPath { get; set; } = "Mobile";

        /// <summary>
        /// True if use default port for Http and Https.
        /// False to use Http/Https ports.
        /// </summary>
        [RestParameterProperty(true)]
        public bool UseDefaultPorts { get; set; } = true;

        /// <summary>Http port if UseDefaultPorts is false</summary>
        [RestParameterProperty(true)]
        public int HttpPort { get; set; } = -1;

        /// <summary>Https port if UseDefaultPorts is false</summary>
        [RestParameterProperty(true)]
        public int HttpsPort { get; set; } = 443;

        /// <summary>
        /// True if Https is supported
        /// False if Https is not supported
        /// </summary>
        [RestParameterProperty(true)]
        public bool HttpsSupported { get; set; } = true;

        /// <summary>Token duration in ms</summary>
        [RestParameterProperty(true)]
        public long TokenDuration { get; set; } = (long)TimeSpan.FromDays(60).TotalMilliseconds;

        /// <summary>Maximum notification per user</summary>
        [RestParameterProperty(true)]
        public int MaxNotificationsPerUser { get; set; } = 100;

        /// <summary>Maxmimum client sessions. 0 for unlimited</summary>
        [RestParameterProperty(true)]
        public int MaxClientSessions { get; set; } = 0;
        #endregion
    }
}
