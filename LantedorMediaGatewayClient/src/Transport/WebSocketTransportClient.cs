/*
 * Carries the gateway's stream messages over a single WebSocket. SetupConnectionAsync connects,
 * reads a first message whose stream-id field becomes ConnectionId, then starts ReceiveAsync
 * without awaiting it. Each message is gathered whole into _buffer and parsed from a MemoryStream
 * over that buffer: a version byte, then length-prefixed UTF-8 type and stream-id strings, then a
 * type-specific JSON or binary payload, with strings and JSON staged in _buffer2. Parsed results
 * go to base class handlers, and a close, the loop ending or any exception disposes the client.
 */
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Helpers;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Common.SignalREvent;
using PlayerState = Lantedor.Media.Gateway.Client.Common.SignalREvent.PlayerState;
using Newtonsoft.Json;

namespace Lantedor.Media.Gateway.Client.Transport
{
    public class WebSocketTransportClient : TransportClientBase
    {
        private ClientWebSocket _webSocket = null;
        /// <summary>
        /// Each 1 MiB buffer bounds what it holds: _buffer one whole message, _buffer2 any single
        /// type, stream id, JSON or JPEG header string.
        /// </summary>
        private byte[] _buffer = new byte[1024 * 1024];
        private byte[] _buffer2 = new byte[1024 * 1024];
        private readonly Regex _regex;
        private CancellationTokenSource _cancelReceive = null;

        public event EventHandler WebSocketClosed;

        public WebSocketTransportClient(string serverAddress, string authentificationHeader)
            : base(serverAddress, authentificationHeader)
        {
            SupportedCommunicationFormat = SupportedCommunicationFormat.WebSocket;
            // Used for JPEG headers instead of the JSON deserializer; the greedy groups capture
            // the timestamp text and the generation text.
            _regex = new Regex("{\"Timestamp\":\"(.*)\",\"Generation\":(.*)}", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
        }

        public override void Dispose()
        {
            // Marked disconnected before teardown; exceptions from cancelling or disposing the
            // socket are swallowed so base.Dispose always runs.
            Connected = false;

            try
            {
                _cancelReceive?.Cancel();
                _cancelReceive = null;

                _webSocket?.Dispose();
                _webSocket = null;

                _buffer = null;
                _buffer2 = null;
            }
            catch (Exception)
            {
            }

            base.Dispose();
        }

        public override async Task<TransportClientResponse> SetupConnectionAsync()
        {
            _webSocket = new ClientWebSocket();
            string address = ServerAddress.ToLower().Replace("http", "ws") + "/ws";
            _webSocket.Options.SetRequestHeader("Authorization", AuthentificationHeader);

            await _webSocket.ConnectAsync(new Uri(address), CancellationToken.None).ConfigureAwait(false);

            // The MemoryStream spans the whole buffer, so its Length is the buffer size rather
            // than the message size, and length checks run against the buffer end.
            using (AsyncStreamReader reader = new AsyncStreamReader(new MemoryStream(_buffer)))
            {
                var type = await GetNextMessageAsync().ConfigureAwait(false);

                var parseResult = await ParseAsync(reader).ConfigureAwait(false);
                // In this first message the third header field, the stream-id string, is taken as
                // the connection id.
                ConnectionId = parseResult.Item3;
            }

            // Started without awaiting; ReceiveAsync catches its own exceptions and disposes the
            // client, so nothing observes the task.
            Task t = ReceiveAsync();

            Connected = true;

            return new TransportClientResponse(HttpStatusCode.OK, false);
        }

        async Task ReceiveAsync()
        {
            try
            {
                using (AsyncStreamReader reader = new AsyncStreamReader(new MemoryStream(_buffer)))
                {
                    while (_webSocket.State == WebSocketState.Open)
                    {
                        // GetNextMessageAsync always writes from offset 0, so the reader is
                        // rewound to parse each new message from its start; unknown types read
                        // nothing further, which this rewind makes harmless.
                        reader.Stream.Position = 0;
                        var messageType = await GetNextMessageAsync().ConfigureAwait(false);
                        // A Close frame is answered with a normal close and ends the loop, after
                        // which the client disposes itself.
                        if (messageType == WebSocketMessageType.Close)
                        {
                            await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
                            break;
                        }

                        var result = await ParseAsync(reader).ConfigureAwait(false);
                        // The stream id must be a GUID string; otherwise the constructor throws
                        // and the catch below disposes the client.
                        Guid streamId = new Guid(result.Item3);
                        switch (result.Item2)
                        {
                            case "PlaySpeed":
                                PlaySpeedChange speed = await ParseObjectAsync<PlaySpeedChange>(reader).ConfigureAwait(false);
                                OnReceivePlaySpeedChange(streamId, speed);
                                break;
                            case "Buffering":
                                BufferingProgress buffering = await ParseObjectAsync<BufferingProgress>(reader).ConfigureAwait(false);
                                break;
                            case "Error":
                                ErrorDetails error = await ParseObjectAsync<ErrorDetails>(reader).ConfigureAwait(false);
                                OnReceiveErrorDetails(streamId, error);
                                break;
                            case "StreamingStatus":
                                StreamingStatus streamingStatus = await ParseObjectAsync<StreamingStatus>(reader).ConfigureAwait(false);
                                OnReceiveStreamingConnectionStatus(streamId, streamingStatus);
                                break;
                            case "PlayerState":
                                PlayerState playerState = await ParseObjectAsync<PlayerState>(reader).ConfigureAwait(false);
                                OnReceivePlayerState(streamId, playerState);
                                break;
                            case "TimelineUpdate":
                                TimelineContentUpdate timelineEventsUpdate = await ParseObjectAsync<TimelineContentUpdate>(reader).ConfigureAwait(false);
                                OnReceiveTimelineContent(streamId, timelineEventsUpdate);
                                break;
                            case "ExportProgress":
                                ExportProgress exportStatus = await ParseObjectAsync<ExportProgress>(reader).ConfigureAwait(false);
                                OnExportProgressReceived(streamId, exportStatus);
                                break;
                            case "JPEG":
                                {
                                    JpegInformation info = await ParseJpegInformationAsync(reader).ConfigureAwait(false);
                                    // Binary payloads are copied into new arrays so handlers keep
                                    // data that the next message would overwrite in _buffer;
                                    // int.MaxValue leaves the remaining-bytes check as the real
                                    // limit.
                                    int imageLen = await ReadLengthAsync(reader, int.MaxValue).ConfigureAwait(false);
                                    byte[] image = new byte[imageLen];
                                    await reader.ReadStreamAsync(image, imageLen, null).ConfigureAwait(false);
                                    OnReceiveJpeg(streamId, image, info.Timestamp, info.Generation);
                                }
                                break;
                            case "H264":
                                {
                                    SegmentInfo segmentInfo = await ParseObjectAsync<SegmentInfo>(reader).ConfigureAwait(false);
                                    int payloadLen = await ReadLengthAsync(reader, int.MaxValue).ConfigureAwait(false);
                                    byte[] payload = new byte[payloadLen];
                                    await reader.ReadStreamAsync(payload, payloadLen, null).ConfigureAwait(false);
                                    OnReceiveSegmentH264(streamId, payload, segmentInfo);
                                }
                                break;
                            case "RawH264":
                                {
                                    RawH264FrameInfo segmentInfo = await ParseObjectAsync<RawH264FrameInfo>(reader).ConfigureAwait(false);
                                    int payloadLen = await ReadLengthAsync(reader, int.MaxValue).ConfigureAwait(false);
                                    byte[] payload = new byte[payloadLen];
                                    await reader.ReadStreamAsync(payload, payloadLen, null).ConfigureAwait(false);
                                    OnReceiveRawH264(streamId, segmentInfo, payload);
                                }
                                break;
                        }
                    }
                }
                // Reached when the socket leaves the Open state or a Close frame arrives.
                Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Websocket ReceiveAsync {ex}");
                Dispose();
            }
        }

        private async Task<Tuple<int, string, string>> ParseAsync(AsyncStreamReader reader)
        {
            // Value throws if the stream has ended, which can only happen at the buffer's end.
            int version = (await reader.ReadByteAsync().ConfigureAwait(false)).Value;

            // Type and stream-id lengths are capped at _buffer2's size so the read into it cannot
            // overrun.
            int typeLen = await ReadLengthAsync(reader, _buffer2.Length).ConfigureAwait(false);
            await reader.ReadStreamAsync(_buffer2, typeLen, null).ConfigureAwait(false);
            string msgType = Encoding.UTF8.GetString(_buffer2, 0, typeLen);

            int streamIdLen = await ReadLengthAsync(reader, _buffer2.Length).ConfigureAwait(false);
            await reader.ReadStreamAsync(_buffer2, streamIdLen, null).ConfigureAwait(false);
            string streamId = Encoding.UTF8.GetString(_buffer2, 0, streamIdLen);

            return new Tuple<int, string, string>(version, msgType, streamId);
        }

        private async Task<int> ReadLengthAsync(AsyncStreamReader reader, int maxLength)
        {
            // The four-byte prefix is passed through SwitchEndian before it is checked.
            int length = (await reader.ReadIntAsync().ConfigureAwait(false)).SwitchEndian();
            long remaining = reader.Stream.Length - reader.Stream.Position;
            // For example, at Position 10 in the 1 MiB buffer 1048566 bytes remain, so a length of
            // 2000000 is rejected even under int.MaxValue; a negative value is rejected too.
            if (length < 0 || length > maxLength || length > remaining)
            {
                throw new InvalidDataException($"Invalid length {length} in message");
            }
            return length;
        }

        private async Task<T> ParseObjectAsync<T>(AsyncStreamReader reader)
        {
            int payloadLen = await ReadLengthAsync(reader, _buffer2.Length).ConfigureAwait(false);
            await reader.ReadStreamAsync(_buffer2, payloadLen, null).ConfigureAwait(false);
            string payload = Encoding.UTF8.GetString(_buffer2, 0, payloadLen);
            // The payload is read as UTF-8 JSON and deserialized with Newtonsoft.Json into the
            // requested type.
            return JsonConvert.DeserializeObject<T>(payload);
        }

        private async Task<JpegInformation> ParseJpegInformationAsync(AsyncStreamReader reader)
        {
            int payloadLen = await ReadLengthAsync(reader, _buffer2.Length).ConfigureAwait(false);
            await reader.ReadStreamAsync(_buffer2, payloadLen, null).ConfigureAwait(false);
            string payload = Encoding.UTF8.GetString(_buffer2, 0, payloadLen);
            Match match = _regex.Match(payload);
            // If the text does not match, both groups are empty and these parses throw, which ends
            // the receive loop; DateTime.Parse uses the current culture.
            DateTime time = DateTime.Parse(match.Groups[1].Value);
            int generation = int.Parse(match.Groups[2].Value);

            JpegInformation info = new JpegInformation(time, generation);
            return info;
        }

        /// <summary>
        /// Gathers WebSocket fragments into _buffer until the end of the message; a message larger
        /// than the buffer is rejected.
        /// </summary>
        private async Task<WebSocketMessageType> GetNextMessageAsync()
        {
            int count = 0;
            WebSocketReceiveResult result;
            do
            {
                // Each fragment lands right after the previous one; the segment shrinks as count
                // grows.
                var segment = new ArraySegment<byte>(_buffer, count, _buffer.Length - count);
                result = await _webSocket.ReceiveAsync(segment, CancellationToken.None).ConfigureAwait(false);
                count += result.Count;
                // A message that exactly fills the buffer is accepted if that fragment ends it;
                // with room left reading continues, and with none it throws.
                if (!result.EndOfMessage && count >= _buffer.Length)
                {
                    throw new InvalidDataException("Message exceeds buffer size");
                }
            } while (!result.EndOfMessage);
            // The type comes from the last fragment; a Close frame returns Close with no data.
            return result.MessageType;
        }

        protected override void OnTransportClosed()
        {
            // Subscribers to WebSocketClosed are told before the base class handles the close.
            WebSocketClosed?.Invoke(this, EventArgs.Empty);
            base.OnTransportClosed();
        }
    }
}
