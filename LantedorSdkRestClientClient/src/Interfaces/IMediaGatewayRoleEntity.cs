/*
 * Extends the role entity with the media gateway's network settings. These are the HTTP, HTTPS and
 * listen ports as ints, flags for RTSP, RTSPS, a secure server and default ports, and the web
 * application path.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMediaGatewayRoleEntity : IRoleEntity
    {
        #region Properties 
        [Field("HttpPort")]
        int HttpPort { get; set; }

        [Field("HttpsPort")]
        int HttpsPort { get; set; }

        [Field("ListenPort")]
        int ListenPort { get; set; }

        [Field("RtspEnabled")]
        bool RtspEnabled { get; set; }

        [Field("SecureServer")]
        bool SecureServer { get; set; }

        /// <summary>
        /// UseDefaultPorts is a separate bool, and the interface does not link it to the three port
        /// values.
        /// </summary>
        [Field("UseDefaultPorts")]
        bool UseDefaultPorts { get; set; }

        [Field("UseRtsps")]
        bool UseRtsps { get; set; }

        [Field("WebApplicationPath")]
        string WebApplicationPath { get; set; }
        #endregion
    }
}
