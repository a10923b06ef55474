// Part of the server stand-in: the incident manager role. The client reaches it through the role's
// executeapirequest call, which carries the method, the relative url and the content of a call
// to the role's own API: incidents and their commands and events, incident types, categories,
// priorities, states, procedures, icons, and the incident event stream (JSON objects one after
// another). The incidents are those of the file's "Incidents" entities and the ones triggered
// since; the rest is read from the file's entities of the same names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using SkiaSharp;

namespace Server
{
    public class Incidents
    {
        private static readonly Guid IncidentManagerRole = new Guid("9E58371C-45CD-4557-ABDE-3A4FB9BC217C");
        // States, procedure end and event types as the client knows them.
        private static readonly Guid New = new Guid("775A9416-BE54-4628-806E-80DAF4DBAE65");
        private static readonly Guid Parked = new Guid("F397A502-3707-4454-AC50-A86155E7E89F");
        private static readonly Guid FinalStep = new Guid("8B4719CE-0FB9-4A8C-B1CE-7824D77A3C48");
        private const int StateChanged = 1, Created = 3, PriorityChanged = 4, CommentAdded = 7, OwnershipChanged = 14, ProcedureStepAnswered = 17;
        // Command types and procedure step actions.
        private const int TriggerIncident = 1, ChangeState = 2, PlaceOnHold = 3, ChangePriority = 4, AddComment = 7,
            TakeOwnership = 15, ReleaseOwnership = 16, AnswerProcedureStep = 18;
        private const int Complete = 0, Skip = 1, Previous = 3;

        private readonly EntityStore _store;
        private readonly Dictionary<Guid, JsonObject> _incidents = new Dictionary<Guid, JsonObject>();
        private readonly Dictionary<Guid, List<JsonObject>> _events = new Dictionary<Guid, List<JsonObject>>();
        private readonly List<Channel<JsonObject>> _streams = new List<Channel<JsonObject>>();
        private readonly object _lock = new object();

        public Incidents(EntityStore store)
        {
            _store = store;
            foreach (JsonObject incident in Entities("Incidents").Cast<JsonObject>())
            {
                incident.Remove("EntityType");
                _incidents[Guid.Parse((string)incident["Id"])] = incident;
                _events[Guid.Parse((string)incident["Id"])] = new List<JsonObject>();
            }
        }

        public static void Map(WebApplication app, EntityStore store)
        {
            var incidents = new Incidents(store);
            app.Lifetime.ApplicationStopping.Register(incidents.Close);
            app.MapPost("/v2/entities/Roles/executeapirequest", async (HttpContext context) =>
            {
                var request = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                if (!Guid.TryParse((string)request["RoleType"], out Guid role) || role != IncidentManagerRole)
                    return Results.NotFound();
                var user = (JsonObject)context.Items["User"];
                string[] url = ((string)request["Url"] ?? "").Split('?', 2);
                var query = QueryHelpers.ParseQuery(url.Length > 1 ? url[1] : "");
                string[] path = url[0].Trim('/').Split('/');
                string content = (string)request["Content"];
                JsonObject body = string.IsNullOrEmpty(content) ? null : JsonNode.Parse(content).AsObject();
                if (path[0] == "v2" && path.Length > 1 && path[1] == "sse")
                {
                    await incidents.StreamAsync(context);
                    return Results.Empty;
                }
                return incidents.Answer((string)request["Method"], path.Skip(1).ToArray(), query, body, Guid.Parse((string)user["Id"]));
            });
        }

        private IResult Answer(string method, string[] path, Dictionary<string, Microsoft.Extensions.Primitives.StringValues> query, JsonObject body, Guid user)
        {
            Guid id = path.Length > 1 && Guid.TryParse(path[1], out Guid parsed) ? parsed : Guid.Empty;
            switch (path[0], path.Length, method)
            {
                case ("Incidents", 1, "GET"):
                    var states = ((string)query.GetValueOrDefault("stateIds")).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToList();
                    lock (_lock)
                        return Page(_incidents.Values.Where(x => states.Count == 0 || states.Contains(Guid.Parse((string)x["StateId"])))
                            .OrderByDescending(x => (string)x["TriggerTimeUtc"]), query);
                case ("Incidents", 1, "POST"):
                    return Trigger(body, user);
                case ("Incidents", 2, "GET"):
                    lock (_lock)
                        return _incidents.TryGetValue(id, out var incident) ? Results.Ok(incident.DeepClone()) : Results.NotFound();
                case ("Incidents", 2, "POST"):
                    return Command(id, body, user);
                case ("Incidents", 3, "GET") when path[2] == "Events":
                    var types = ((string)query.GetValueOrDefault("eventTypes")).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                    lock (_lock)
                        return _events.TryGetValue(id, out var events)
                            ? Page(Enumerable.Reverse(events).Where(x => types.Count == 0 || types.Contains((int)x["Type"])), query)
                            : Results.NotFound();
                case ("IncidentTypes", 1, "GET"):
                case ("Categories", 1, "GET"):
                case ("Priorities", 1, "GET"):
                case ("States", 1, "GET"):
                    return Page(Entities(path[0]), query);
                case ("Procedures", 2, "GET"):
                case ("Procedures", 4, "GET") when path[2] == "Revisions" && int.TryParse(path[3], out int revision)
                                                   && Entities("Procedures").Any(x => (string)x["Id"] == id.ToString() && (int)x["Revision"] == revision):
                    var procedure = Entities("Procedures").FirstOrDefault(x => (string)x["Id"] == id.ToString());
                    return procedure == null ? Results.NotFound() : Results.Ok(procedure);
                case ("Icons", 2, "GET"):
                    return Results.Bytes(Icon(id), "image/png");
                case ("WebToken", 1, "GET"):
                    return Results.Ok(new JsonObject());
                default:
                    return Results.NotFound(new JsonObject { ["Details"] = $"{method} {string.Join('/', path)}" });
            }
        }

        /// <summary>
        /// A new incident of a type that may be triggered by hand, at its first procedure step.
        /// </summary>
        private IResult Trigger(JsonObject command, Guid user)
        {
            if ((int?)command?["Type"] != TriggerIncident)
                return Results.BadRequest();
            var type = Entities("IncidentTypes").FirstOrDefault(x => (string)x["Id"] == (string)command["IncidentTypeId"]);
            if (type == null || (bool?)type["IsManuallyTriggerable"] != true)
                return Results.BadRequest();
            var procedure = Entities("Procedures").FirstOrDefault(x => (string)x["Id"] == (string)type["ProcedureId"]);
            Guid id = Guid.NewGuid();
            JsonObject incident;
            lock (_lock)
            {
                incident = new JsonObject
                {
                    ["Id"] = id.ToString(),
                    ["Name"] = (string)type["Name"],
                    ["TypeId"] = (string)type["Id"],
                    ["Description"] = (string)type["Description"],
                    ["DisplayId"] = (_incidents.Count + 1).ToString(),
                    ["StateId"] = New.ToString(),
                    ["PriorityId"] = (string)type["PriorityId"],
                    ["OwnerId"] = null,
                    ["TriggerTimeUtc"] = DateTime.UtcNow.ToString("O"),
                    ["IconId"] = (string)type["IconId"],
                    ["ArgbColor"] = (string)type["ArgbColor"],
                    ["Location"] = command["Location"]?.DeepClone(),
                    ["CurrentStepId"] = (string)procedure?["Steps"]?[0]?["Id"],
                    ["ProcedureId"] = (string)procedure?["Id"],
                    ["ProcedureRevision"] = (int?)procedure?["Revision"],
                    ["ParentId"] = null,
                    ["ExternalId"] = (string)command["ExternalId"],
                };
                _incidents[id] = incident;
                _events[id] = new List<JsonObject>();
                Raise(id, Created, user, new JsonObject { ["ParentId"] = null });
                return Results.Ok(incident.DeepClone());
            }
        }

        /// <summary>
        /// A command on one incident: it changes the incident and raises its event.
        /// </summary>
        private IResult Command(Guid id, JsonObject command, Guid user)
        {
            lock (_lock)
            {
                if (!_incidents.TryGetValue(id, out var incident))
                    return Results.NotFound();
                switch ((int?)command?["Type"])
                {
                    case ChangeState:
                        SetState(incident, (string)command["StateId"], user);
                        break;
                    case PlaceOnHold when (int?)command["DelayInSeconds"] > 0:
                        string before = (string)incident["StateId"];
                        SetState(incident, Parked.ToString(), user);
                        string until = DateTime.UtcNow.AddSeconds((int)command["DelayInSeconds"]).ToString("O");
                        incident["OnHoldUntil"] = until;
                        // Back to its former state when the time is up, unless it was moved since.
                        Task.Delay(TimeSpan.FromSeconds((int)command["DelayInSeconds"])).ContinueWith(_ =>
                        {
                            lock (_lock)
                                if ((string)incident["OnHoldUntil"] == until && (string)incident["StateId"] == Parked.ToString())
                                    SetState(incident, before, user);
                        });
                        break;
                    case ChangePriority:
                        incident["PriorityId"] = (string)command["PriorityId"];
                        Raise(id, PriorityChanged, user, new JsonObject { ["PriorityId"] = (string)command["PriorityId"] });
                        break;
                    case AddComment when !string.IsNullOrWhiteSpace((string)command["Comment"]):
                        Raise(id, CommentAdded, user, new JsonObject { ["CommentId"] = Guid.NewGuid().ToString(), ["Comment"] = (string)command["Comment"] });
                        break;
                    case TakeOwnership:
                    case ReleaseOwnership:
                        incident["OwnerId"] = (int)command["Type"] == TakeOwnership ? user.ToString() : null;
                        Raise(id, OwnershipChanged, user, new JsonObject { ["Owner"] = (string)incident["OwnerId"] });
                        break;
                    case AnswerProcedureStep:
                        if (!Answer(incident, command, user))
                            return Results.BadRequest();
                        break;
                    default:
                        return Results.BadRequest();
                }
                return Results.Ok(incident.DeepClone());
            }
        }

        /// <summary>
        /// Completing a step goes to the step its option names, else to the next one, and after the
        /// last to the end; skipping goes to the next; previous goes back to the step answered last.
        /// A step whose comment is required is not completed without one.
        /// </summary>
        private bool Answer(JsonObject incident, JsonObject command, Guid user)
        {
            var procedure = Entities("Procedures").FirstOrDefault(x => (string)x["Id"] == (string)incident["ProcedureId"]);
            var steps = procedure?["Steps"]?.AsArray().Cast<JsonObject>().ToList();
            int index = steps?.FindIndex(x => (string)x["Id"] == (string)incident["CurrentStepId"]) ?? -1;
            var history = incident["StepHistory"] as JsonArray ?? new JsonArray();
            int action = (int)command["ActionType"];
            string next;
            if (action == Previous && history.Count > 0)
            {
                next = (string)history[history.Count - 1];
                history.RemoveAt(history.Count - 1);
            }
            else if (index < 0 || action == Previous)
            {
                return false;
            }
            else
            {
                var option = steps[index]["Options"]?.AsArray().FirstOrDefault(x => (string)x["Id"] == (string)command["OptionId"]);
                if (action == Complete && (option == null || (bool?)steps[index]["IsCommentRequired"] == true && string.IsNullOrWhiteSpace((string)command["Comment"])))
                    return false;
                if (action == Skip && (bool?)steps[index]["IsSkippable"] != true)
                    return false;
                next = (string)option?["NextStepId"] ?? (index + 1 < steps.Count ? (string)steps[index + 1]["Id"] : FinalStep.ToString());
                history.Add((string)incident["CurrentStepId"]);
            }
            Raise(Guid.Parse((string)incident["Id"]), ProcedureStepAnswered, user, new JsonObject
            {
                ["ActionType"] = action,
                ["OptionId"] = (string)command["OptionId"],
                ["Comment"] = (string)command["Comment"],
                ["StepId"] = (string)incident["CurrentStepId"],
                ["NextStepId"] = next,
            });
            incident["StepHistory"] = history;
            incident["CurrentStepId"] = next;
            return true;
        }

        private void SetState(JsonObject incident, string state, Guid user)
        {
            incident["StateId"] = state;
            Raise(Guid.Parse((string)incident["Id"]), StateChanged, user, new JsonObject { ["StateId"] = state });
        }

        /// <summary>
        /// Keeps an event of the incident and sends it on every open stream.
        /// </summary>
        private void Raise(Guid incident, int type, Guid user, JsonObject values)
        {
            values["Type"] = type;
            values["IncidentId"] = incident.ToString();
            values["ProcessTimeUtc"] = DateTime.UtcNow.ToString("O");
            values["InstigatorId"] = user.ToString();
            _events[incident].Add(values);
            foreach (var stream in _streams)
                stream.Writer.TryWrite((JsonObject)values.DeepClone());
        }

        /// <summary>
        /// Writes the incident events as they come, until the client leaves.
        /// </summary>
        private async Task StreamAsync(HttpContext context)
        {
            var channel = Channel.CreateUnbounded<JsonObject>();
            lock (_lock)
                _streams.Add(channel);
            context.Response.ContentType = "text/event-stream";
            try
            {
                await context.Response.Body.FlushAsync(context.RequestAborted);
                while (true)
                {
                    // A quiet stream gets an empty line now and then, so the client's read
                    // doesn't time out between events.
                    string text;
                    using (var idle = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted))
                    {
                        idle.CancelAfter(EventStream.IdleDelay);
                        try
                        {
                            text = (await channel.Reader.ReadAsync(idle.Token)).ToJsonString();
                        }
                        catch (OperationCanceledException) when (!context.RequestAborted.IsCancellationRequested)
                        {
                            text = "";
                        }
                    }
                    await context.Response.WriteAsync(text + "\n", context.RequestAborted);
                    await context.Response.Body.FlushAsync(context.RequestAborted);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                lock (_lock)
                    _streams.Remove(channel);
            }
        }

        private void Close()
        {
            lock (_lock)
                _streams.ForEach(x => x.Writer.TryComplete());
        }

        private List<JsonNode> Entities(string type) =>
            _store.Query(x => (string)x["EntityType"] == type).ToList();

        private static IResult Page(IEnumerable<JsonNode> items, Dictionary<string, Microsoft.Extensions.Primitives.StringValues> query)
        {
            var all = items.ToList();
            int offset = int.TryParse(query.GetValueOrDefault("offset"), out int o) ? o : 0;
            int limit = int.TryParse(query.GetValueOrDefault("limit"), out int l) ? l : all.Count;
            return Results.Ok(new JsonObject
            {
                ["TotalResultsCount"] = all.Count,
                ["Results"] = new JsonArray(all.Skip(offset).Take(limit).Select(x => x.DeepClone()).ToArray()),
            });
        }

        /// <summary>
        /// An icon drawn from its id: a disc of a colour the id gives.
        /// </summary>
        private static byte[] Icon(Guid id)
        {
            byte[] bytes = id.ToByteArray();
            using var surface = SKSurface.Create(new SKImageInfo(32, 32));
            using var paint = new SKPaint { Color = new SKColor(bytes[0], bytes[1], bytes[2]), IsAntialias = true };
            surface.Canvas.DrawCircle(16, 16, 14, paint);
            using var image = surface.Snapshot();
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            return data.ToArray();
        }
    }
}
