// Part of the server stand-in: the phone's own camera as a camera of the system. A device
// registers its feed through its event stream session (RegisterCameraFeed), which holds a camera
// entity for the device, and pushes its frames on /Mobile/videopushstream: a chunked body of
// frames, each a length (four bytes, little-endian) then its bytes. Deactivating ends the feed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core.Features;

namespace Server
{
    public class CameraFeeds
    {
        private class Feed
        {
            public Guid Camera;
            public string Name;
            public int Frames;
            public bool Active;
        }

        /// <summary>
        /// A pushed frame larger than this is taken as a broken stream.
        /// </summary>
        private const int MaxFrameLength = 16 * 1024 * 1024;
        private readonly Dictionary<string, Feed> _feeds = new Dictionary<string, Feed>();
        private readonly EntityStore _store;

        public CameraFeeds(EntityStore store)
        {
            _store = store;
        }

        public static void Map(WebApplication app, CameraFeeds feeds)
        {
            app.MapPost("/Mobile/videopushstream", (HttpContext context) => feeds.ReadAsync(context));
        }

        /// <summary>
        /// The frames that arrived for the camera during its latest feed.
        /// </summary>
        public int Frames(Guid camera)
        {
            lock (_feeds)
            {
                foreach (var feed in _feeds.Values)
                    if (feed.Camera == camera)
                        return feed.Frames;
                return 0;
            }
        }

        /// <summary>
        /// Activates or ends the device's feed; the answer the client reads as its
        /// CameraActivationResponse. The device keeps its camera from one feed to the next.
        /// </summary>
        public JsonObject Register(HttpContext context, bool activate)
        {
            string device = context.Request.Headers["MobileUniqueDeviceIdHeader"];
            if (string.IsNullOrEmpty(device))
                return Answer(false, Guid.Empty, "UnknownDevice");
            Feed feed;
            lock (_feeds)
            {
                if (!_feeds.TryGetValue(device, out feed))
                {
                    if (!activate)
                        return Answer(false, Guid.Empty, "NotActivated");
                    string name = context.Request.Headers["MobileMachineNameHeader"];
                    feed = _feeds[device] = new Feed { Camera = Guid.NewGuid(), Name = (string.IsNullOrEmpty(name) ? "Mobile" : name) + " camera" };
                    _store.Add(new JsonObject { ["Id"] = feed.Camera.ToString(), ["EntityType"] = "Cameras", ["Name"] = feed.Name, ["RecordingState"] = "Off" });
                }
                // Activating a feed that runs keeps it; ending one that doesn't changes nothing.
                if (activate == feed.Active)
                    return Answer(true, feed.Camera, "");
                if (activate)
                    feed.Frames = 0;
                feed.Active = activate;
            }
            _store.Change(feed.Camera, new JsonObject { ["SignalState"] = activate ? "Available" : "Lost" });
            Console.WriteLine(activate
                ? $"camera feed registered: {feed.Name} ({feed.Camera})"
                : $"camera feed ended: {feed.Name}, {feed.Frames} frames");
            return Answer(true, feed.Camera, "");
        }

        /// <summary>
        /// Reads the device's frames until its body ends; a frame counts for the device's camera
        /// while its feed is registered.
        /// </summary>
        private async Task ReadAsync(HttpContext context)
        {
            // The body lasts as long as the feed, with pauses between frames.
            if (context.Features.Get<IHttpMaxRequestBodySizeFeature>() is { IsReadOnly: false } size)
                size.MaxRequestBodySize = null;
            if (context.Features.Get<IHttpMinRequestBodyDataRateFeature>() is { } rate)
                rate.MinDataRate = null;
            string device = context.Request.Headers["MobileUniqueDeviceIdHeader"];
            var body = context.Request.Body;
            var length = new byte[4];
            try
            {
                while (await ReadExactlyAsync(body, length, context.RequestAborted))
                {
                    int frameLength = BitConverter.ToInt32(length, 0);
                    if (frameLength < 0 || frameLength > MaxFrameLength || !await ReadExactlyAsync(body, new byte[frameLength], context.RequestAborted))
                        break;
                    Feed feed;
                    int frames;
                    lock (_feeds)
                    {
                        if (device == null || !_feeds.TryGetValue(device, out feed) || !feed.Active)
                            continue;
                        frames = ++feed.Frames;
                    }
                    if (frames == 1 || frames % 25 == 0)
                        Console.WriteLine($"frames pushed: {feed.Name}, {frames}");
                }
            }
            catch (Exception e) when (e is IOException || e is OperationCanceledException || e is BadHttpRequestException)
            {
            }
        }

        private static async Task<bool> ReadExactlyAsync(Stream stream, byte[] buffer, CancellationToken token)
        {
            int read = await stream.ReadAtLeastAsync(buffer, buffer.Length, throwOnEndOfStream: false, token);
            return read == buffer.Length;
        }

        private static JsonObject Answer(bool success, Guid unit, string error)
        {
            return new JsonObject { ["Success"] = success, ["UnitId"] = unit.ToString(), ["Error"] = error };
        }
    }
}
