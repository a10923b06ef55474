/*
 * Describes a strategy on a unit: a network card's MAC, IP address and RTP and RTSP ports, public
 * addresses, a priority, and flags for live, playback and export trickling.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represent a strategy on a unit
    /// </summary>
    public interface IStrategy : IFieldObject
    {
        string NetworkCardMac { get; set; }

        /// <summary>
        /// The flags and numbers are nullable, so each can be left unset rather than false or zero.
        /// </summary>
        bool? ExportTricklingEnabled { get; set; }

        bool? LiveEnabled { get; set; }

        bool? PlaybackEnabled { get; set; }

        int? Priority { get; set; }

        int? NetworkCardRtpPort { get; set; }

        int? NetworkCardRtspPort { get; set; }

        /// <summary>
        /// PublicAddresses is one string, not a list.
        /// </summary>
        string PublicAddresses { get; set; }

        string NetworkCardIPAddress { get; set; }

      
    }
}
