using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>
    /// Mobile video streaming configuration
    /// </summary>
    public class MobileVideoConfig
    {
        /// <summary>Stream config for wifi connection</summary>
        public MobileStreamConfig WifiConfig { get; set; } = new MobileStreamConfig(640,480,15);

        /// <summary>Stream config for simple connection</summary>
        public MobileStreamConfig CellularConfig { get; set; } = new MobileStreamConfig(320, 240, 15);

        /// <summary>
        /// Maximumm simultaneous active video sessions.
        /// 0 for unlimited
        /// </summary>
        public int MaxVideoSessions { get; set; } = 0;

        /// <summary>
        /// List of media gateway available
        /// </summary>
        public HashSet<Guid> LimitMediaGatewayServers { get; set; } = new HashSet<Guid>();

        /// <summary>
        /// List of media gateway to use.
        /// </summary>
        public HashSet<Guid> LimitMediaGateways { get; set; } = new HashSet<Guid>() ;

        /// <summary>
        /// Number of stream per wifi connection.
        /// </summary>
        public int WifiStreamUsage { get; set; } = 4;

        /// <summary>
        /// Number of stream per cellular connection.
        /// </summary>
        public int CellularStreamUsage { get; set; } = 3;

        /// <summary>
        /// Allow mjpeg
        /// </summary>
        public bool AllowMJpeg { get; set; } = true;
    }
}
