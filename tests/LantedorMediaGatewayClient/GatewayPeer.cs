/*
 * Runs a small HTTP server on a free loopback port that plays the media gateway for the client
 * tests. A background loop answers each request in turn. A WebSocket upgrade is accepted, greeted
 * with a Connection message that carries ConnectionId, and kept for later pushes. Any other
 * request is taken as the stream request: its JSON body and Authorization header are recorded and
 * echoed back, with StreamId added, under the status in StreamAnswer. SendJpegAsync and CloseAsync
 * wait on that socket, so they complete only once a client has connected.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Lantedor.Tests.MediaGateway
{
    /// <summary>
    /// A media gateway on 127.0.0.1 for the tests: the push socket at /ws and the stream request
    /// at api/v1/streams.
    /// </summary>
    public sealed class GatewayPeer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly TaskCompletionSource<WebSocket> _socket = new TaskCompletionSource<WebSocket>();

        public string Address { get; }
        public string ConnectionId { get; } = "connection-1";
        public Guid StreamId { get; } = Guid.NewGuid();
        public HttpStatusCode StreamAnswer { get; set; } = HttpStatusCode.Created;
        public JObject StreamRequest { get; private set; }
        public string Authorization { get; private set; }

        public GatewayPeer()
        {
            // Binding to port 0 makes the system pick a free port, and the probe is stopped so
            // that HttpListener can take the same port number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            Task.Run(ServeAsync);
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closing the listener in Dispose makes GetContextAsync throw, and returning
                    // here ends the loop.
                    return;
                }

                if (context.Request.IsWebSocketRequest)
                {
                    WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
                    await SendAsync(socket, "Connection", ConnectionId);
                    // TrySetResult keeps only the first socket. Later connections still get the
                    // greeting but are never used by SendJpegAsync or CloseAsync.
                    _socket.TrySetResult(socket);
                    continue;
                }

                Authorization = context.Request.Headers["Authorization"];
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                StreamRequest = JObject.Parse(body);
                // The answer is the request with StreamId added, so the client learns the stream
                // id from the response body.
                StreamRequest["StreamId"] = StreamId;
                byte[] answer = Encoding.UTF8.GetBytes(StreamRequest.ToString());
                context.Response.StatusCode = (int)StreamAnswer;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public async Task SendJpegAsync(Guid streamId, DateTime timestamp, byte[] image, int generation = 1)
        {
            // The header is JSON holding the round-trip "o" timestamp and the generation number,
            // and it goes out as the third field after type and stream id.
            string header = "{\"Timestamp\":\"" + timestamp.ToString("o") + "\",\"Generation\":" + generation + "}";
            await SendAsync(await _socket.Task, "JPEG", streamId.ToString(), Encoding.UTF8.GetBytes(header), image);
        }

        public async Task CloseAsync()
        {
            await (await _socket.Task).CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
        }

        /// <summary>
        /// A version byte, then each field as a big-endian length and its bytes.
        /// </summary>
        private static Task SendAsync(WebSocket socket, string type, string streamId, params byte[][] fields)
        {
            var message = new MemoryStream();
            message.WriteByte(1);
            foreach (byte[] field in new[] { Encoding.UTF8.GetBytes(type), Encoding.UTF8.GetBytes(streamId) }.Concat(fields))
            {
                // This is the four-byte big-endian length prefix; for example, 4800 bytes give 00
                // 00 12 C0.
                message.Write(new[] { (byte)(field.Length >> 24), (byte)(field.Length >> 16), (byte)(field.Length >> 8), (byte)field.Length }, 0, 4);
                message.Write(field, 0, field.Length);
            }
            return socket.SendAsync(new ArraySegment<byte>(message.ToArray()), WebSocketMessageType.Binary, true, CancellationToken.None);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
