/*
 * Drives VideoClient over its WebSocket transport against a GatewayPeer. The tests cover stream
 * setup and its failure, frame delivery and bit rate, dropping a frame of an older generation
 * after going live, and closing when the gateway closes the socket. Each test owns its peer and
 * client through using blocks, so the listener and the client are disposed even when an assertion
 * fails. Frames arrive asynchronously, so the tests either await a TaskCompletionSource with a
 * timeout or poll with short delays up to a bound.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Transport;
using Xunit;

namespace Lantedor.Tests.MediaGateway
{
    public class VideoClientTests
    {
        [Fact]
        public async Task SetupSendsTheStreamRequestWithTheConnectionIdAndKeepsTheAnswer()
        {
            using (var peer = new GatewayPeer())
            using (var client = new VideoClient(new WebSocketTransportClient(peer.Address, "Bearer token")))
            {
                Guid camera = Guid.NewGuid();

                await client.SetupAsync(camera);

                Assert.Equal("Bearer token", peer.Authorization);
                Assert.Equal(camera, (Guid)peer.StreamRequest["Camera"]);
                // The request can only carry the id the peer sent in its greeting, so setup must
                // have read that greeting before posting.
                Assert.Equal(peer.ConnectionId, (string)peer.StreamRequest["SignalRConnectionId"]);
                Assert.Equal(peer.StreamId, client.StreamInstance.StreamId);
                Assert.Equal(peer.StreamId, client.TransportClient.StreamId);
            }
        }

        [Fact]
        public async Task SetupFailsWhenTheGatewayRefusesTheStream()
        {
            using (var peer = new GatewayPeer { StreamAnswer = HttpStatusCode.NotFound })
            using (var client = new VideoClient(new WebSocketTransportClient(peer.Address, null)))
            {
                var error = await Assert.ThrowsAsync<Exception>(() => client.SetupAsync(Guid.NewGuid()));

                // The exception message is expected to begin with the HTTP status name, and after
                // the failure no stream instance may be kept.
                Assert.StartsWith("Code = NotFound", error.Message);
                Assert.Null(client.StreamInstance);
            }
        }

        [Fact]
        public async Task AFrameOfTheStreamReachesTheSubscriberAndItsBitRateIsComputed()
        {
            using (var peer = new GatewayPeer())
            using (var client = new VideoClient(new WebSocketTransportClient(peer.Address, null)))
            {
                var received = new TaskCompletionSource<FrameEventArgs>();
                client.FrameReceived += (sender, e) => received.TrySetResult(e);
                await client.SetupAsync(Guid.NewGuid());
                DateTime taken = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);

                // A frame of another stream is dropped; the stream's own frame is shown.
                await peer.SendJpegAsync(Guid.NewGuid(), taken, new byte[10]);
                // The frame before this one carries a random stream id and must be dropped. If it
                // were not, the 10-byte frame would complete the TaskCompletionSource first and
                // the length check would fail.
                await peer.SendJpegAsync(peer.StreamId, taken, new byte[4800]);
                FrameEventArgs frame = await received.Task.WaitAsync(TimeSpan.FromSeconds(5));

                Assert.Equal(4800, frame.Data.Length);
                // The timestamp is compared in UTC because the client may hand it back in local
                // time.
                Assert.Equal(taken, frame.Timestamp.ToUniversalTime());
                Assert.Same(frame.Data, client.CurrentFrame);
                Assert.Equal(SupportedVideoFormat.MJpeg, client.Info.CurrentVideoFormat);

                // 4800 bytes over the 4.8 s window are 1000 bytes, 8000 bits, a second; the rate
                // is recomputed at most once a second.
                for (int i = 0; i < 40 && client.Info.BitRate == 0; i++)
                {
                    // Polls up to 40 times at 100 ms, about 4 s, because the rate is not ready as
                    // soon as the first frame arrives.
                    await Task.Delay(100);
                }
                Assert.Equal(8000, client.Info.BitRate);
            }
        }

        [Fact]
        public async Task ALateFrameOfASeekIsNotShownOnceTheVideoGoesLive()
        {
            using (var peer = new GatewayPeer())
            using (var client = new VideoClient(new WebSocketTransportClient(peer.Address, null)))
            {
                var received = new TaskCompletionSource<FrameEventArgs>();
                client.FrameReceived += (sender, e) => received.TrySetResult(e);
                await client.SetupAsync(Guid.NewGuid());
                await client.SeekAsync(DateTime.UtcNow.AddHours(-1));
                // The generation number after the seek is kept so that the late frame can be
                // stamped with it.
                int seekGeneration = client.CurrentGeneration.Number;
                await client.PlayLiveAsync();

                await peer.SendJpegAsync(peer.StreamId, DateTime.UtcNow.AddHours(-1), new byte[10], seekGeneration);
                // TrySetResult keeps the first frame delivered, so if the seek frame were shown,
                // the 20-byte check would fail. Only the frame with the current generation may
                // reach the subscriber.
                await peer.SendJpegAsync(peer.StreamId, DateTime.UtcNow, new byte[20], client.CurrentGeneration.Number);

                Assert.Equal(20, (await received.Task.WaitAsync(TimeSpan.FromSeconds(5))).Data.Length);
            }
        }

        [Fact]
        public async Task TheTransportIsClosedOnceTheGatewayClosesTheSocketAndTheLastFrameIsNotShownAgain()
        {
            using (var peer = new GatewayPeer())
            using (var client = new VideoClient(new WebSocketTransportClient(peer.Address, null)))
            {
                var transport = (WebSocketTransportClient)client.TransportClient;
                int frames = 0;
                client.FrameReceived += (sender, e) => Interlocked.Increment(ref frames);
                await client.SetupAsync(Guid.NewGuid());
                await peer.SendJpegAsync(peer.StreamId, DateTime.UtcNow, new byte[100]);
                for (int i = 0; i < 50 && frames == 0; i++)
                    await Task.Delay(100);

                await peer.CloseAsync();
                // Polls Connected for up to 5 s after the peer half-closes its side of the socket.
                for (int i = 0; i < 50 && transport.Connected; i++)
                    await Task.Delay(100);

                Assert.False(transport.Connected);
                // Exactly one frame must be counted, so the close must not replay the last frame
                // to subscribers.
                Assert.Equal(1, frames);
            }
        }
    }
}
