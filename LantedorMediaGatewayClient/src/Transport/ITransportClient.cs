using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common;

namespace Lantedor.Media.Gateway.Client.Transport
{
    /// <summary>
    /// Carries a video client's requests to the media gateway and brings back the stream's
    /// messages and frames as events.
    /// </summary>
    public interface ITransportClient : IDisposable
    {
        event EventHandler<ReceiveTimelineContentArgs> VideoReceiveTimelineContent;
        event EventHandler<TeardownArgs> VideoTeardown;
        event EventHandler<ReceivePlayerStateArgs> VideoReceivePlayerState;
        event EventHandler<ReceiveStreamingConnectionStatusArgs> VideoReceiveStreamingConnectionStatus;
        event EventHandler<ReceiveErrorDetailsArgs> VideoReceiveErrorDetails;
        event EventHandler<ReceivePlaySpeedChangeArgs> VideoReceivePlaySpeedChange;
        event EventHandler<ReceiveJpegArgs> VideoReceiveJpeg;
        event EventHandler<ReceiveSegmentH264Args> VideoReceiveSegmentH264;
        event EventHandler<ReceiveRawH264Args> VideoReceiveRawH264;
        event EventHandler<ReceiveExportProgressArgs> VideoExportProgress;

        SupportedCommunicationFormat SupportedCommunicationFormat { get; }

        /// <summary>
        /// Given to the server with each stream request, so it knows where to push the frames.
        /// </summary>
        string ConnectionId { get; }

        Guid StreamId { get; set; }

        bool IsLive { get; set; }

        Task<TransportClientResponse> SetupConnectionAsync();

        Task<TransportClientResponse> ExecuteRequestAsync(string uri, string verb, string body, CancellationToken? cancelToken = null);

        Task<WebResponse> ExecuteRawRequestAsync(string uri, string verb, string body, CancellationToken? cancelToken = null);

        Task StopAsync();
    }

    /// <summary>
    /// A transport that delivers JPEG frames.
    /// </summary>
    public interface IJpegTransportClient
    {
    }

    /// <summary>
    /// A transport that delivers H.264 video.
    /// </summary>
    public interface IH264TransportClient
    {
    }
}
