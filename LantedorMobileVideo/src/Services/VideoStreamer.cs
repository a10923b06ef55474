/*
 * A VideoClient that also keeps the stream usage, converted to VideoStreamUsage, and the quality
 * it was built for. The transport client and supported formats go straight to the base class.
 */
using System.Collections.Generic;
using Lantedor.Media.Gateway.Client;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Transport;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Extensions;

namespace Lantedor.Mobile.Video.Services
{
    public class VideoStreamer : VideoClient
    {
        public VideoStreamUsage StreamUsage { get; }
        public VideoQuality VideoQuality { get; }

        public VideoStreamer(
            ITransportClient client,
            List<SupportedVideoFormat> formats,
            StreamUsage usage,
            VideoQuality quality)
            : base(client, formats)
        {
            VideoQuality = quality;
            StreamUsage = usage.ToVideoStreamUsage();
        }
    }
}
