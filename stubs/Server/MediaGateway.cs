// Part of the server stand-in: the media gateway. A client opens the WebSocket at /ws, then asks
// for a stream of a camera with POST api/v1/streams; the frames are JPEG images drawn here (the
// camera's name, a counter, the time shown and the camera's pan, tilt and zoom), sent as binary
// messages: a version byte, then length-prefixed (big-endian int32) fields: type, stream id, header
// JSON, image. The phone client reaches the same calls through the mobile server, under /media,
// with the id of its event stream as the connection: it then pulls the frames of a stream from
// /Mobile/videopullstream/{id}, each a 16-byte header (size, time in ticks, generation, little-endian)
// and the image, at the stream's rate (the client asks again, on /Mobile/framereadystream/{id}, for
// a frame it misses; this gateway never holds one back), and hears of the stream's state on its
// event stream. A stream plays live until a command seeks it: it then plays the recording from the
// time asked, at its speed, until paused or sent live again. A PTZ command moves the camera's head
// at the speed it gives until it is stopped. A camera's thumbnail is the frame drawn at its time.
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
using Microsoft.AspNetCore.Routing;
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
        private static readonly ConcurrentDictionary<Guid, StreamState> Streams = new ConcurrentDictionary<Guid, StreamState>();
        private static readonly ConcurrentDictionary<Guid, Head> Heads = new ConcurrentDictionary<Guid, Head>();

        private class StreamState
        {
            // The WebSocket the frames go to; none for a stream the client pulls.
            public Connection Connection;
            public JsonObject Request;
            public bool Pulled;
            public int Count = 1;
            public Guid Camera;
            public string Name;
            public CancellationTokenSource Stop = new CancellationTokenSource();
            public bool Live = true;
            public bool Paused;
            // The time of the recording shown, when not live.
            public DateTime Time;
            public double Speed = 1;
            public int Generation = 1;
            // A frame forward or back is shown while paused.
            public bool Step;
        }

        /// <summary>
        /// A camera's pan and tilt in degrees and its zoom, moving at the rates of the last
        /// commands (a rate of 50 moves 5 degrees, or 1x of zoom, a second).
        /// </summary>
        private class Head
        {
            public double Pan, Tilt, Zoom = 1, PanRate, TiltRate, ZoomRate;
            private DateTime _moved = DateTime.UtcNow;

            public void Advance()
            {
                double seconds = (DateTime.UtcNow - _moved).TotalSeconds;
                _moved = DateTime.UtcNow;
                Pan = (Pan + PanRate * seconds / 10 + 540) % 360 - 180;
                Tilt = Math.Clamp(Tilt + TiltRate * seconds / 10, -90, 90);
                Zoom = Math.Clamp(Zoom + ZoomRate * seconds / 50, 1, 20);
            }
        }

        public static void Map(WebApplication app, EntityStore store, EventStream events)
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

            // A PTZ camera's capabilities: the commands the PTZ calls below take (zoom 1-2, pan and
            // tilt 3-4, iris 8-9, focus 10-11 in the client's numbering) each set their bit in
            // SupportedCommands, a hex digit for four commands, the first command's bit highest.
            app.MapGet("/v2/Entities/{id:guid}/PtzCapabilities", (Guid id) =>
            {
                if (store.Get(id, new[] { "CameraSubType" }) is not JsonObject camera || (string)camera["CameraSubType"] != "PTZCamera")
                {
                    return Results.NotFound();
                }
                var digits = new int[3];
                foreach (int command in new[] { 1, 2, 3, 4, 8, 9, 10, 11 })
                {
                    digits[command / 4] |= 8 >> (command % 4);
                }
                return Results.Json(new JsonObject
                {
                    ["PtzControlEnabled"] = true,
                    ["SupportedCommands"] = string.Concat(Array.ConvertAll(digits, d => d.ToString("X"))),
                    ["PresetBase"] = 0,
                });
            });

            // A camera's thumbnails: the frame the gateway shows at the time asked (now when none),
            // drawn at the width asked.
            app.MapPost("/v2/Entities/{id:guid}/GenerateThumbnails", async (Guid id, HttpContext context) =>
            {
                var request = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                if (store.Get(id, new[] { "Name" }) is not JsonObject camera || (string)camera["EntityType"] != "Cameras")
                {
                    return Results.NotFound();
                }
                DateTime time = ((DateTime?)request["Time"] ?? DateTime.UtcNow).ToUniversalTime();
                byte[] frame = DrawFrame((string)camera["Name"], 1, time, Position(id), (int?)request["Width"] ?? 0);
                return Results.Json(new JsonArray(new JsonObject { ["Timestamp"] = time.ToString("o"), ["Thumbnail"] = Convert.ToBase64String(frame) }));
            });

            foreach (string prefix in new[] { "", "/media" })
            {
                MapStreams(app.MapGroup(prefix + "/api/v1"), store, events, prefix != "");
            }

            // The frames of a pulled stream.
            app.MapGet("/Mobile/videopullstream/{id:guid}", async (Guid id, HttpContext context) =>
            {
                if (!Streams.TryGetValue(id, out var state))
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
                state.Pulled = true;
                context.Response.ContentType = "application/octet-stream";
                CancellationToken token = CancellationTokenSource.CreateLinkedTokenSource(state.Stop.Token, context.RequestAborted).Token;
                try
                {
                    await context.Response.Body.FlushAsync(token);
                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(FrameDelay, token);
                        byte[] frame = NextFrame(state, out DateTime time, out int generation);
                        var header = new byte[16];
                        // A paused stream has no frame to send: a size of -1 tells so.
                        BitConverter.TryWriteBytes(header.AsSpan(0), frame?.Length ?? -1);
                        BitConverter.TryWriteBytes(header.AsSpan(4), time.Ticks);
                        BitConverter.TryWriteBytes(header.AsSpan(12), generation);
                        await context.Response.Body.WriteAsync(header, token);
                        await context.Response.Body.WriteAsync(frame ?? Array.Empty<byte>(), token);
                        await context.Response.Body.FlushAsync(token);
                    }
                }
                catch (OperationCanceledException)
                {
                }
            });

            app.MapPost("/Mobile/framereadystream/{id:guid}", async (Guid id, HttpContext context) =>
            {
                if (!Streams.TryGetValue(id, out var state))
                {
                    return Results.NotFound();
                }
                // The client writes as it asks for a frame, for as long as it pulls; each frame is
                // sent anyway.
                context.Features.Get<Microsoft.AspNetCore.Server.Kestrel.Core.Features.IHttpMinRequestBodyDataRateFeature>().MinDataRate = null;
                var buffer = new byte[64];
                while (await context.Request.Body.ReadAsync(buffer, context.RequestAborted) > 0)
                {
                }
                return Results.Ok();
            });

            app.MapGet("/Mobile/videoqualityinfo/{id:guid}", (Guid id) =>
                Streams.TryGetValue(id, out var state) ? Results.Json(state.Request) : Results.NotFound());
        }

        private static void MapStreams(RouteGroupBuilder app, EntityStore store, EventStream events, bool pulled)
        {
            app.MapPost("/streams", async (HttpContext context) =>
            {
                var stream = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                Connection connection = null;
                if (!Guid.TryParse((string)stream["Camera"], out Guid camera) || store.Get(camera) is not JsonObject entity
                    || (!pulled && !Connections.TryGetValue((string)stream["SignalRConnectionId"] ?? "", out connection)))
                {
                    return Results.NotFound();
                }
                Guid streamId = Guid.NewGuid();
                stream["StreamId"] = streamId.ToString();
                stream["Fps"] = 1 / FrameDelay.TotalSeconds;
                var state = new StreamState { Connection = connection, Request = stream, Camera = camera, Name = (string)entity["Name"] };
                Streams[streamId] = state;
                if (pulled)
                {
                    AnnounceAsync(events, streamId, state);
                }
                else
                {
                    SendFramesAsync(streamId, state);
                }
                return Results.Json(stream, statusCode: StatusCodes.Status201Created);
            });

            app.MapDelete("/streams/{id:guid}", (Guid id) =>
            {
                if (!Streams.TryRemove(id, out var state))
                {
                    return Results.NotFound();
                }
                state.Stop.Cancel();
                return Results.Ok();
            });

            // The gateway transcodes every camera to JPEG frames.
            app.MapGet("/cameras/{id:guid}/supportedVideoFormats", (Guid id) =>
                store.Get(id) is JsonObject ? Results.Json(new[] { "MJpeg" }) : Results.NotFound());

            // Play (live, or from a seek time), pause, resume and a frame forward or back.
            app.MapPost("/streams/{id:guid}/commands", async (Guid id, HttpContext context) =>
            {
                if (!Streams.TryGetValue(id, out var state))
                {
                    return Results.NotFound();
                }
                var command = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                lock (state)
                {
                    state.Generation = (int?)command["Generation"] ?? state.Generation;
                    if (state.Live)
                    {
                        state.Time = DateTime.UtcNow;
                    }
                    switch ((int?)command["CommandType"] ?? 0)
                    {
                        case 0:
                            DateTime? seek = (DateTime?)command["SeekTime"];
                            state.Live = seek == null;
                            state.Time = seek?.ToUniversalTime() ?? state.Time;
                            state.Speed = (double?)command["Speed"] ?? (state.Live ? 1 : state.Speed);
                            state.Paused = false;
                            break;
                        case 1:
                            state.Live = false;
                            state.Paused = true;
                            break;
                        case 2:
                            state.Paused = false;
                            break;
                        default:
                            state.Live = false;
                            state.Paused = true;
                            state.Step = true;
                            state.Time += (int)command["CommandType"] == 3 ? FrameDelay : -FrameDelay;
                            break;
                    }
                }
                await SendStateAsync(events, id, state);
                return Results.Ok();
            });

            // A stream's properties: its play speed.
            app.MapPut("/streams/{id:guid}", async (Guid id, HttpContext context) =>
            {
                if (!Streams.TryGetValue(id, out var state))
                {
                    return Results.NotFound();
                }
                var properties = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                lock (state)
                {
                    state.Speed = (double?)properties["Speed"] ?? state.Speed;
                }
                await SendStateAsync(events, id, state);
                return Results.Ok();
            });

            // Pan, tilt and zoom at the speeds given, 0 stopping them; home and an absolute
            // position; focus and iris, which a drawn camera does not show, are taken.
            app.MapPost("/streams/{id:guid}/ptz/{command}", async (Guid id, string command, HttpContext context) =>
            {
                if (!Streams.TryGetValue(id, out var state))
                {
                    return Results.NotFound();
                }
                var body = context.Request.ContentLength > 0 ? (await JsonNode.ParseAsync(context.Request.Body))?.AsObject() : null;
                Head head = Heads.GetOrAdd(state.Camera, _ => new Head());
                lock (head)
                {
                    head.Advance();
                    switch (command.ToLowerInvariant())
                    {
                        case "pantilt":
                            head.PanRate = (double?)body?["Pan"] ?? 0;
                            head.TiltRate = (double?)body?["Tilt"] ?? 0;
                            break;
                        case "zoom":
                            head.ZoomRate = (double?)body?["Zoom"] ?? 0;
                            break;
                        case "gohome":
                            (head.Pan, head.Tilt, head.Zoom) = (0, 0, 1);
                            break;
                        case "goto":
                            (head.Pan, head.Tilt, head.Zoom) = ((double?)body?["Pan"] ?? head.Pan, (double?)body?["Tilt"] ?? head.Tilt, (double?)body?["Zoom"] ?? head.Zoom);
                            break;
                        case "focus":
                        case "iris":
                            break;
                        default:
                            return Results.NotFound();
                    }
                    Console.WriteLine($"ptz {command}: {state.Name}, Pan {head.Pan:0} Tilt {head.Tilt:0} Zoom {head.Zoom:0.0}x");
                }
                return Results.Ok();
            });
        }

        /// <summary>
        /// Tells the client whether the stream plays or is paused, and its speed: on the WebSocket,
        /// or on the event stream for a pulled stream.
        /// </summary>
        private static async Task SendStateAsync(EventStream events, Guid streamId, StreamState state)
        {
            var playerState = new JsonObject { ["State"] = state.Paused ? 4 : 2 };
            var speed = new JsonObject { ["Value"] = state.Speed };
            if (state.Connection == null)
            {
                events.Broadcast("stateMediaConnection", new JsonObject { ["StreamId"] = streamId.ToString(), ["PlayerState"] = playerState });
                events.Broadcast("playSpeedChangeMediaConnection", new JsonObject { ["StreamId"] = streamId.ToString(), ["PlaySpeedChange"] = speed });
                return;
            }
            await SendAsync(state.Connection, Message("PlayerState", streamId.ToString(), Encoding.UTF8.GetBytes(playerState.ToJsonString())));
            await SendAsync(state.Connection, Message("PlaySpeed", streamId.ToString(), Encoding.UTF8.GetBytes(speed.ToJsonString())));
        }

        /// <summary>
        /// The client pulls a stream once it hears it plays, and knows its stream once the answer
        /// to its request is in: the state is told until the pull comes.
        /// </summary>
        private static async Task AnnounceAsync(EventStream events, Guid streamId, StreamState state)
        {
            try
            {
                while (!state.Pulled)
                {
                    await Task.Delay(FrameDelay, state.Stop.Token);
                    await SendStateAsync(events, streamId, state);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static async Task SendFramesAsync(Guid streamId, StreamState state)
        {
            var connection = state.Connection;
            CancellationToken token = state.Stop.Token;
            try
            {
                while (!token.IsCancellationRequested && connection.Socket.State == WebSocketState.Open)
                {
                    byte[] frame = NextFrame(state, out DateTime time, out int generation);
                    if (frame != null)
                    {
                        string header = "{\"Timestamp\":\"" + time.ToString("o") + "\",\"Generation\":" + generation + "}";
                        await SendAsync(connection, Message("JPEG", streamId.ToString(), Encoding.UTF8.GetBytes(header), frame));
                    }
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
        /// The stream's next frame, a frame later than the last: now when live, else the recording
        /// moved on by the speed; none while paused, but for a step.
        /// </summary>
        private static byte[] NextFrame(StreamState state, out DateTime time, out int generation)
        {
            int count;
            lock (state)
            {
                bool shown = !state.Paused || state.Step;
                state.Step = false;
                // A recording played up to now goes on live.
                if (!state.Live && !state.Paused && (state.Time += FrameDelay * state.Speed) >= DateTime.UtcNow)
                {
                    state.Live = true;
                }
                time = state.Live ? DateTime.UtcNow : state.Time;
                generation = state.Generation;
                if (!shown)
                {
                    return null;
                }
                count = state.Count++;
            }
            return DrawFrame(state.Name, count, time, Position(state.Camera));
        }

        /// <summary>
        /// Where the camera's head stands, as a frame shows it.
        /// </summary>
        private static string Position(Guid camera)
        {
            Head head = Heads.GetOrAdd(camera, _ => new Head());
            lock (head)
            {
                head.Advance();
                return $"Pan {head.Pan:0} Tilt {head.Tilt:0} Zoom {head.Zoom:0.0}x";
            }
        }

        /// <summary>
        /// A 320x240 JPEG (or as wide as asked, in the same proportions) with the camera's name, the
        /// frame number, the time and the head's position.
        /// </summary>
        public static byte[] DrawFrame(string name, int count, DateTime time, string position, int width = 0)
        {
            width = width > 0 ? width : 320;
            using (var surface = SKSurface.Create(new SKImageInfo(width, width * 3 / 4)))
            using (var paint = new SKPaint { Color = SKColors.White, TextSize = 22, IsAntialias = true })
            {
                SKCanvas canvas = surface.Canvas;
                canvas.Scale(width / 320f);
                canvas.Clear(new SKColor(30, 40, 60));
                canvas.DrawText(name ?? "", 16, 60, paint);
                canvas.DrawText("Frame " + count, 16, 120, paint);
                canvas.DrawText(time.ToLocalTime().ToString("HH:mm:ss.f"), 16, 160, paint);
                canvas.DrawText(position, 16, 200, paint);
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
