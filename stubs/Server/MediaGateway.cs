// Part of the server stand-in: the media gateway. A client opens the WebSocket at /ws, then asks
// for a stream of a camera with POST api/v1/streams; the frames are JPEG images drawn here (the
// camera's name, a counter and the time), sent as binary messages: a version byte, then
// length-prefixed (big-endian int32) fields: type, stream id, header JSON, image.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SkiaSharp;

namespace Server
{
    public static class MediaGateway
    {
        private class Connection
        {
            public WebSocket Socket;
            public SemaphoreSlim SendLock = new SemaphoreSlim(1);
        }

        private static readonly TimeSpan FrameDelay = TimeSpan.FromMilliseconds(200);
        private static readonly ConcurrentDictionary<string, Connection> Connections = new ConcurrentDictionary<string, Connection>();
        private static readonly ConcurrentDictionary<Guid, CancellationTokenSource> Streams = new ConcurrentDictionary<Guid, CancellationTokenSource>();

        public static void Map(WebApplication app, EntityStore store)
        {
            app.Map("/ws", async (HttpContext context) =>
            {
                if (!context.WebSockets.IsWebSocketRequest)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }
                string id = Guid.NewGuid().ToString();
                var connection = new Connection { Socket = await context.WebSockets.AcceptWebSocketAsync() };
                Connections[id] = connection;
                try
                {
                    // The first message only gives the client its connection id.
                    await SendAsync(connection, Message("Connection", id));
                    var buffer = new byte[1024];
                    while (connection.Socket.State == WebSocketState.Open)
                    {
                        var received = await connection.Socket.ReceiveAsync(buffer, app.Lifetime.ApplicationStopping);
                        if (received.MessageType == WebSocketMessageType.Close)
                        {
                            await connection.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        }
                    }
                }
                catch (Exception e) when (e is WebSocketException || e is OperationCanceledException)
                {
                }
                finally
                {
                    Connections.TryRemove(id, out _);
                }
            });

            app.MapPost("/api/v1/streams", async (HttpContext context) =>
            {
                var stream = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                if (!Guid.TryParse((string)stream["Camera"], out Guid camera) || store.Get(camera) is not JsonObject entity
                    || !Connections.TryGetValue((string)stream["SignalRConnectionId"] ?? "", out var connection))
                {
                    return Results.NotFound();
                }
                Guid streamId = Guid.NewGuid();
                stream["StreamId"] = streamId.ToString();
                var stop = new CancellationTokenSource();
                Streams[streamId] = stop;
                SendFramesAsync(connection, streamId, (string)entity["Name"], stop.Token);
                return Results.Json(stream, statusCode: StatusCodes.Status201Created);
            });

            app.MapDelete("/api/v1/streams/{id:guid}", (Guid id) =>
            {
                if (!Streams.TryRemove(id, out var stop))
                {
                    return Results.NotFound();
                }
                stop.Cancel();
                return Results.Ok();
            });
        }

        private static async Task SendFramesAsync(Connection connection, Guid streamId, string name, CancellationToken token)
        {
            try
            {
                for (int count = 1; !token.IsCancellationRequested && connection.Socket.State == WebSocketState.Open; count++)
                {
                    DateTime now = DateTime.UtcNow;
                    string header = "{\"Timestamp\":\"" + now.ToString("o") + "\",\"Generation\":1}";
                    await SendAsync(connection, Message("JPEG", streamId.ToString(), Encoding.UTF8.GetBytes(header), DrawFrame(name, count, now)));
                    await Task.Delay(FrameDelay, token);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Streams.TryRemove(streamId, out _);
            }
        }

        /// <summary>
        /// A 320x240 JPEG with the camera's name, the frame number and the time.
        /// </summary>
        public static byte[] DrawFrame(string name, int count, DateTime time)
        {
            using (var surface = SKSurface.Create(new SKImageInfo(320, 240)))
            using (var paint = new SKPaint { Color = SKColors.White, TextSize = 22, IsAntialias = true })
            {
                SKCanvas canvas = surface.Canvas;
                canvas.Clear(new SKColor(30, 40, 60));
                canvas.DrawText(name ?? "", 16, 60, paint);
                canvas.DrawText("Frame " + count, 16, 120, paint);
                canvas.DrawText(time.ToLocalTime().ToString("HH:mm:ss.f"), 16, 180, paint);
                using (SKImage image = surface.Snapshot())
                using (SKData data = image.Encode(SKEncodedImageFormat.Jpeg, 70))
                {
                    return data.ToArray();
                }
            }
        }

        private static byte[] Message(string type, string streamId, params byte[][] fields)
        {
            using (var memory = new MemoryStream())
            {
                memory.WriteByte(1);
                WriteField(memory, Encoding.UTF8.GetBytes(type));
                WriteField(memory, Encoding.UTF8.GetBytes(streamId));
                foreach (byte[] field in fields)
                {
                    WriteField(memory, field);
                }
                return memory.ToArray();
            }
        }

        private static void WriteField(Stream stream, byte[] field)
        {
            stream.WriteByte((byte)(field.Length >> 24));
            stream.WriteByte((byte)(field.Length >> 16));
            stream.WriteByte((byte)(field.Length >> 8));
            stream.WriteByte((byte)field.Length);
            stream.Write(field, 0, field.Length);
        }

        private static async Task SendAsync(Connection connection, byte[] message)
        {
            await connection.SendLock.WaitAsync();
            try
            {
                await connection.Socket.SendAsync(message, WebSocketMessageType.Binary, true, CancellationToken.None);
            }
            finally
            {
                connection.SendLock.Release();
            }
        }
    }
}
