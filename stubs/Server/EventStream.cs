// Part of the server stand-in: the event stream. Each client holds one long GET answered with
// server-sent events ("data: {MsgType, Payload}" and a blank line) and calls the stream's
// methods with POSTs to its session.
using System;
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public class EventStream
    {
        private class Session
        {
            public Guid ApplicationId = Guid.NewGuid();
            public Guid User;
            public Channel<string> Messages = Channel.CreateUnbounded<string>();
        }

        /// <summary>
        /// The client counts a stream silent for 15 seconds as lost, so idle messages come sooner.
        /// </summary>
        internal static readonly TimeSpan IdleDelay = TimeSpan.FromSeconds(5);
        private readonly ConcurrentDictionary<string, Session> _sessions = new ConcurrentDictionary<string, Session>();
        private readonly EntityStore _store;
        private readonly CameraFeeds _feeds;

        public EventStream(EntityStore store, CameraFeeds feeds)
        {
            _store = store;
            _feeds = feeds;
            // The store does not know which groups of fields a change touched, so every group is
            // named and the client reloads whichever fields it watches.
            store.Changed += (id, type) => Broadcast("entityInvalidated", new JsonObject { ["Id"] = id.ToString(), ["EntityType"] = type, ["Validflags"] = uint.MaxValue });
        }

        /// <summary>
        /// Sends to every session, or to the sessions of the one user given.
        /// </summary>
        public void Broadcast(string type, JsonObject payload, Guid? user = null)
        {
            foreach (var session in _sessions.Values)
            {
                if (user == null || session.User == user)
                {
                    Send(session, type, payload.DeepClone().AsObject());
                }
            }
        }

        /// <summary>
        /// Ends every session, so the server can stop.
        /// </summary>
        public void Close()
        {
            foreach (var session in _sessions.Values)
            {
                session.Messages.Writer.TryComplete();
            }
        }

        /// <summary>
        /// Opens a session for the signed-on user and writes its messages until the client leaves.
        /// </summary>
        public async Task ServeAsync(HttpContext context)
        {
            string id = Guid.NewGuid().ToString();
            var session = new Session { User = Guid.Parse((string)((JsonObject)context.Items["User"])["Id"]) };
            _sessions[id] = session;
            context.Response.Headers["SessionId"] = id;
            context.Response.ContentType = "text/event-stream";
            await context.Response.Body.FlushAsync();
            try
            {
                CancellationToken token = context.RequestAborted;
                Send(session, "connectionId", new JsonObject { ["Id"] = id });
                while (!token.IsCancellationRequested)
                {
                    string message;
                    using (var idle = CancellationTokenSource.CreateLinkedTokenSource(token))
                    {
                        idle.CancelAfter(IdleDelay);
                        try
                        {
                            message = await session.Messages.Reader.ReadAsync(idle.Token);
                        }
                        catch (OperationCanceledException) when (!token.IsCancellationRequested)
                        {
                            message = Message("idle", new JsonObject());
                        }
                        catch (ChannelClosedException)
                        {
                            break;
                        }
                    }
                    await context.Response.WriteAsync(message, token);
                    await context.Response.Body.FlushAsync(token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                _sessions.TryRemove(id, out _);
            }
        }

        /// <summary>
        /// A method the client calls on its session: {"Method": name, "Params": [...]}.
        /// </summary>
        public async Task InvokeAsync(HttpContext context, string id)
        {
            if (!_sessions.TryGetValue(id, out var session))
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            var call = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
            string method = (string)call["Method"];
            JsonNode result = new JsonObject();
            switch (method)
            {
                case "VerifyConnection":
                    result["LoginResult"] = 200;
                    break;
                case "GetApplicationId":
                    result = JsonValue.Create(session.ApplicationId.ToString());
                    break;
                // The device's application is an entity of the system, which holds the position
                // the device shares.
                case "RegisterMobileDevice":
                    var device = JsonNode.Parse((string)call["Params"]?[0] ?? "{}");
                    _store.Add(new JsonObject
                    {
                        ["Id"] = session.ApplicationId.ToString(),
                        ["EntityType"] = "Applications",
                        ["Name"] = (string)device?["DeviceName"] ?? "Mobile application",
                    });
                    Send(session, "mobileRegistered", new JsonObject
                    {
                        ["ApplicationId"] = session.ApplicationId.ToString(),
                        ["RoleId"] = Ids.MobileRole.ToString(),
                        ["ServerId"] = Ids.Server.ToString(),
                    });
                    break;
                // The device's camera, whose frames come on the push stream: {"activate": bool}.
                case "RegisterCameraFeed":
                    var feed = JsonNode.Parse((string)call["Params"]?[0] ?? "{}");
                    result = _feeds.Register(context, (bool?)feed?["activate"] ?? false);
                    break;
                // The stand-in sends every event to every session, whatever the filter.
                case "SetFilter":
                case "AddToFilter":
                case "RemoveFromFilter":
                case "SetReportFilter":
                case "AcknowledgeNotification":
                    break;
                case "Disconnect":
                    session.Messages.Writer.TryComplete();
                    break;
                default:
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    result["Message"] = "Unknown method " + method;
                    break;
            }
            await context.Response.WriteAsJsonAsync(result);
        }

        private static void Send(Session session, string type, JsonObject payload)
        {
            session.Messages.Writer.TryWrite(Message(type, payload));
        }

        private static string Message(string type, JsonObject payload)
        {
            var message = new JsonObject { ["MsgType"] = type, ["Payload"] = payload };
            return "data: " + message.ToJsonString() + "\n\n";
        }
    }
}
