namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The Redirector.
    /// </summary>
    public interface IRedirector : IFieldObject
    {
        /// <summary>
        /// Gets or sets Guid of Iva server.
        /// </summary>
        Guid ServerId { get; set; }

        /// <summary>
        /// Gets or sets the range of ports for sending streams.
        /// </summary>
        IUdpPortRange UdpPortRangeValue { get; set; }

        /// <summary>
        /// Gets or sets the RTP port on which the streams are forwarded.
        /// </summary>
        int? RtpPort { get; set; }

        /// <summary>
        /// Gets or sets the RTSP port on which the redirector is listening for new connections.
        /// </summary>
        int? RtspPort { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of live streams in Kb/s.
        /// </summary>
        int? MaximumLiveStreams { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of playback streams in Kb/s.
        /// </summary>
        int? MaximumPlaybackStreams { get; set; }

        /// <summary>
        /// Gets or sets the maximum bandwidth allocated to the forwarding of Live video streams in Kb/s.
        /// </summary>
        double? LiveBandwidthHardLimit { get; set; }

        /// <summary>
        /// Gets or sets the target bandwidth for the forwarding Live video streams in Kb/s.
        /// </summary>
        double? LiveBandwidthSoftLimit { get; set; }

        /// <summary>
        /// Gets or sets the maximum bandwidth allocated to the forwarding of playback video streams in Kb/s.
        /// </summary>
        double? PlaybackBandwidthHardLimit { get; set; }

        /// <summary>
        /// Gets or sets the target bandwidth for the forwarding playback video streams in Kb/s.
        /// </summary>
        double? PlaybackBandwidthSoftLimit { get; set; }

        /// <summary>
        /// Gets or sets list of strategy.
        /// </summary>
        IList<IStrategy> Strategy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the iva server reconnection is activated.
        /// </summary>
        bool? IsAdvanceRedirectionStrategy { get; set; }
    }
}
