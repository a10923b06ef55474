/*
 * Sends HTTP requests to the media gateway at ServerAddress, adding the Authorization header when
 * one is given, and raises typed events for the messages a derived push transport receives.
 * ExecuteRawRequestAsync builds and sends one request and returns the raw WebResponse.
 * ExecuteRequestAsync wraps it, reads the body as UTF-8 text, and turns HTTP error answers and
 * cancellations into TransportClientResponse values instead of exceptions. Derived classes supply
 * SetupConnectionAsync, set Connected, SupportedCommunicationFormat and ConnectionId, and call the
 * protected On methods to raise each event. Dispose runs OnTransportClosed, which clears
 * Connected.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Common.SignalREvent;
using Lantedor.Media.Gateway.Client.Helpers;

namespace Lantedor.Media.Gateway.Client.Transport
{
    /// <summary>
    /// Sends requests to the media gateway over HTTP, with the authorization header, and raises
    /// the events of the messages a push connection receives.
    /// </summary>
    public abstract class TransportClientBase : ITransportClient
    {
        public event EventHandler<ReceiveTimelineContentArgs> VideoReceiveTimelineContent;
        public event EventHandler<TeardownArgs> VideoTeardown;
        public event EventHandler<ReceivePlayerStateArgs> VideoReceivePlayerState;
        public event EventHandler<ReceiveStreamingConnectionStatusArgs> VideoReceiveStreamingConnectionStatus;
        public event EventHandler<ReceiveErrorDetailsArgs> VideoReceiveErrorDetails;
        public event EventHandler<ReceivePlaySpeedChangeArgs> VideoReceivePlaySpeedChange;
        public event EventHandler<ReceiveJpegArgs> VideoReceiveJpeg;
        public event EventHandler<ReceiveSegmentH264Args> VideoReceiveSegmentH264;
        public event EventHandler<ReceiveRawH264Args> VideoReceiveRawH264;
        public event EventHandler<ReceiveExportProgressArgs> VideoExportProgress;

        /// <summary>
        /// Neither argument is checked here; a null header sends requests without Authorization,
        /// while a null address makes every request throw when the URL is built.
        /// </summary>
        protected TransportClientBase(string serverAddress, string authentificationHeader)
        {
            ServerAddress = serverAddress;
            AuthentificationHeader = authentificationHeader;
        }

        public string ServerAddress { get; }
        public string AuthentificationHeader { get; }
        /// <summary>
        /// Set by derived transports; OnTransportClosed resets it to false, and Dispose goes
        /// through that path too.
        /// </summary>
        public bool Connected { get; protected set; }
        public SupportedCommunicationFormat SupportedCommunicationFormat { get; protected set; }
        public string ConnectionId { get; protected set; }
        public Guid StreamId { get; set; }
        public bool IsLive { get; set; }

        public abstract Task<TransportClientResponse> SetupConnectionAsync();

        public virtual Task StopAsync()
        {
            return Task.CompletedTask;
        }

        public virtual void Dispose()
        {
            OnTransportClosed();
        }

        /// <summary>
        /// An answer with an error status is returned like any other; only a request that could
        /// not be sent throws.
        /// </summary>
        public async Task<TransportClientResponse> ExecuteRequestAsync(string uri, string verb, string body, CancellationToken? cancelToken = null)
        {
            WebResponse webResponse;
            try
            {
                webResponse = await ExecuteRawRequestAsync(uri, verb, body, cancelToken).ConfigureAwait(false);
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // An HTTP error status arrives as a WebException carrying the response; its body
                // is read below just like a success, so callers must check StatusCode.
                webResponse = ex.Response;
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.RequestCanceled)
            {
                // A cancelled request with no response maps to 408 with Cancelled set and no body.
                // A WebException with neither a response nor this status, and any other exception
                // type, propagates to the caller.
                return new TransportClientResponse(HttpStatusCode.RequestTimeout, true);
            }

            // Disposing the reader closes the response stream, and disposing webResponse releases
            // the connection, even if reading the body throws.
            using (webResponse)
            using (var reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
            {
                return new TransportClientResponse(webResponse.ExtractHttpStatusCode(), false)
                {
                    Body = await reader.ReadToEndAsync().ConfigureAwait(false),
                    ContentType = webResponse.ContentType,
                    ContentLength = webResponse.ContentLength,
                    Headers = webResponse.Headers
                };
            }
        }

        public async Task<WebResponse> ExecuteRawRequestAsync(string uri, string verb, string body, CancellationToken? cancelToken = null)
        {
            HttpWebRequest request = WebRequest.CreateHttp(ServerAddress.TrimEnd('/') + "/" + uri.TrimStart('/'));
            request.Method = verb;
            if (AuthentificationHeader != null)
            {
                // The header value is sent exactly as stored, so it must already hold the scheme
                // and credentials.
                request.Headers[HttpRequestHeader.Authorization] = AuthentificationHeader;
            }

            // A GET carries no body.
            if (body != null && verb != "GET")
            {
                // ContentLength must be the UTF-8 byte count, not the string length: "é" is one
                // char but two bytes, so a length taken from the string would truncate the body.
                byte[] content = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                request.ContentLength = content.Length;
                // Closing the request stream here completes the body before the response is
                // requested.
                using (System.IO.Stream stream = await request.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    await stream.WriteAsync(content, 0, content.Length).ConfigureAwait(false);
                }
            }

            // A null token becomes CancellationToken.None, which never cancels.
            return await request.GetResponseAsync(cancelToken ?? CancellationToken.None).ConfigureAwait(false);
        }

        protected virtual void OnTransportClosed()
        {
            // Derived transports may override this to close their connection; the base only marks
            // the client as disconnected.
            Connected = false;
        }

        protected void OnReceivePlaySpeedChange(Guid streamId, PlaySpeedChange speed)
        {
            // The null-conditional call reads the delegate once, so a handler removed between the
            // check and the call causes no null reference; handlers run synchronously on the
            // caller's thread.
            VideoReceivePlaySpeedChange?.Invoke(this, new ReceivePlaySpeedChangeArgs(streamId, speed));
        }

        protected void OnReceiveErrorDetails(Guid streamId, ErrorDetails error)
        {
            VideoReceiveErrorDetails?.Invoke(this, new ReceiveErrorDetailsArgs(streamId, error));
        }

        protected void OnReceiveStreamingConnectionStatus(Guid streamId, StreamingStatus status)
        {
            VideoReceiveStreamingConnectionStatus?.Invoke(this, new ReceiveStreamingConnectionStatusArgs(streamId, status));
        }

        protected void OnReceivePlayerState(Guid streamId, Common.SignalREvent.PlayerState state)
        {
            VideoReceivePlayerState?.Invoke(this, new ReceivePlayerStateArgs(streamId, state));
        }

        protected void OnReceiveTimelineContent(Guid streamId, TimelineContentUpdate content)
        {
            VideoReceiveTimelineContent?.Invoke(this, new ReceiveTimelineContentArgs(streamId, content));
        }

        protected void OnExportProgressReceived(Guid streamId, ExportProgress progress)
        {
            VideoExportProgress?.Invoke(this, new ReceiveExportProgressArgs(streamId, progress));
        }

        protected void OnReceiveJpeg(Guid streamId, byte[] image, DateTime timestamp, int generation)
        {
            VideoReceiveJpeg?.Invoke(this, new ReceiveJpegArgs(streamId, image, timestamp, generation));
        }

        protected void OnReceiveSegmentH264(Guid streamId, byte[] payload, SegmentInfo info)
        {
            VideoReceiveSegmentH264?.Invoke(this, new ReceiveSegmentH264Args(streamId, payload, info));
        }

        protected void OnReceiveRawH264(Guid streamId, RawH264FrameInfo info, byte[] payload)
        {
            // Here the parameters come in the order info, payload, but the args constructor takes
            // payload before info.
            VideoReceiveRawH264?.Invoke(this, new ReceiveRawH264Args(streamId, payload, info));
        }
    }
}
