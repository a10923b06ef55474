/*
 * Holds the status, cancellation flag, body text and content headers of one answer. The
 * two-argument constructor sets only the status and the cancellation flag, and the rest comes from
 * an object initializer.
 */
using System.Net;

namespace Lantedor.Media.Gateway.Client.Transport
{
    /// <summary>
    /// The answer to a request sent through a transport.
    /// </summary>
    public class TransportClientResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// ExecuteRequestAsync sets this only when a request is cancelled with no response, pairing
        /// it with status 408 and a null Body.
        /// </summary>
        public bool Cancelled { get; set; }
        public string Body { get; set; }
        public string ContentType { get; set; }
        public long ContentLength { get; set; }
        public WebHeaderCollection Headers { get; set; }

        public TransportClientResponse()
        {
        }

        public TransportClientResponse(HttpStatusCode statusCode, bool cancelled)
        {
            StatusCode = statusCode;
            Cancelled = cancelled;
        }
    }
}
