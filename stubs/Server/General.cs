// Part of the server stand-in: alarms (the alarms of a user, their attached entities and
// recipients, the alarm report, investigating an instance, triggering one), hot actions, macros,
// messages to a user, an entity's update (the threat level of the system) and a user's settings
// (each an id and its value: the user's favourites), kept while the stand-in runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class General
    {
        public static void Map(WebApplication app, EntityStore store, EventStream stream)
        {
            string[] Fields(HttpContext context) => ((string)context.Request.Query["Fields"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            Guid UserId(HttpContext context) => Guid.Parse((string)((JsonObject)context.Items["User"])["Id"]);

            // The alarms that name the user among their recipients.
            app.MapGet("/v2/Entities/{id:guid}/RelatedAlarms", (HttpContext context, Guid id) =>
                store.Query(x => (string)x["EntityType"] == "Alarms" && Recipients(x).Any(r => (Guid)r["Id"] == id), Fields(context)));
            app.MapGet("/v2/Entities/{id:guid}/AttachedEntities", (HttpContext context, Guid id) =>
            {
                var ids = (store.Get(id, new[] { "AttachedEntities" })?["AttachedEntities"]?.AsArray() ?? new JsonArray()).Select(x => (string)x).ToList();
                return store.Query(x => ids.Contains((string)x["Id"]), Fields(context));
            });
            app.MapGet("/v2/Entities/{id:guid}/Recipients/{user:guid}", (Guid id, Guid user) =>
                new JsonArray(Recipients(store.Get(id, new[] { "Recipients" }) ?? new JsonObject()).Where(r => (Guid)r["Id"] == user).Select(r => r.DeepClone()).ToArray()));
            app.MapGet("/v2/Entities/{id:guid}/HotActions", (Guid id) => store.Get(id, new[] { "HotActions" })?["HotActions"] ?? new JsonArray());

            // One row an alarm with an instance, with the cells the alarm report result takes by position.
            app.MapGet("/v2/reports/Alarms", (HttpContext context) =>
            {
                var query = context.Request.Query;
                string[] List(string name) => ((string)query[name] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                string[] alarms = List("Alarms"), states = List("States");
                var rows = new JsonArray();
                var names = new JsonObject();
                foreach (JsonObject alarm in Instances(store).Where(x => (alarms.Length == 0 || alarms.Contains((string)x["Id"], StringComparer.OrdinalIgnoreCase))
                    && (states.Length == 0 || states.Contains((string)x["State"]))
                    && (query["InstanceId"].Count == 0 || (string)query["InstanceId"] == x["InstanceId"].ToString())))
                {
                    var row = new JsonArray(Enumerable.Range(0, 21).Select(x => (JsonNode)null).ToArray());
                    row[0] = (int)alarm["InstanceId"];
                    row[1] = (string)alarm["Id"];
                    row[2] = (string)alarm["TriggerTime"];
                    row[3] = (string)alarm["TriggerEntity"];
                    row[4] = (string)alarm["TriggerEvent"];
                    row[7] = (string)alarm["AckTime"];
                    row[8] = (string)alarm["AckBy"];
                    row[13] = (string)alarm["State"];
                    row[14] = (string)alarm["InvestigatedBy"];
                    row[15] = (string)alarm["InvestigatedTime"];
                    row[18] = (int?)alarm["Priority"] ?? 0;
                    row[19] = (double?)alarm["Latitude"] ?? 0;
                    row[20] = (double?)alarm["Longitude"] ?? 0;
                    rows.Add(row);
                    foreach (string id in new[] { "Id", "TriggerEntity", "AckBy", "InvestigatedBy" }.Select(x => (string)alarm[x]).Where(x => x != null))
                        names[id] = (string)store.Get(Guid.Parse(id), new[] { "Name" })?["Name"];
                }
                var answer = new JsonObject { ["Successful"] = true, ["LastResult"] = true, ["Results"] = new JsonArray(new JsonObject { ["Rows"] = rows }) };
                if (string.Equals(query["EntityLookup"], "true", StringComparison.OrdinalIgnoreCase))
                    answer["EntityLookup"] = names;
                return answer;
            });
            app.MapPost("/v2/entities/Alarms/investigatealarm", async (HttpContext context) =>
            {
                var body = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                var alarm = Instance(store, (int?)body["InstanceId"]);
                if (alarm == null)
                    return Results.NotFound();
                string time = DateTime.UtcNow.ToString("o");
                ChangeInstance(store, Guid.Parse((string)alarm["Id"]), (int)alarm["InstanceId"], new JsonObject { ["State"] = "SourceConditionInvestigating", ["InvestigatedBy"] = UserId(context).ToString(), ["InvestigatedTime"] = time });
                stream.Broadcast("eventReceived", new JsonObject { ["EventType"] = "AlarmInvestigating", ["SourceEntity"] = (string)alarm["Id"], ["InstanceId"] = (int)alarm["InstanceId"], ["InvestigatedBy"] = UserId(context).ToString(), ["Timestamp"] = time });
                return Results.Ok(new JsonObject());
            });
            // A user raises an alarm: a new active instance, whose event goes on the stream and
            // whose notification reaches each of the alarm's recipients.
            app.MapPost("/v2/Entities/{id:guid}/Trigger", (HttpContext context, Guid id) =>
            {
                var alarm = store.Get(id, new[] { "Name", "Priority", "Recipients" });
                if (alarm == null || (string)alarm["EntityType"] != "Alarms")
                    return Results.NotFound();
                string time = DateTime.UtcNow.ToString("o"), user = UserId(context).ToString();
                int instanceId;
                lock (InstancesLock)
                {
                    instanceId = Instances(store).Select(x => (int)x["InstanceId"]).DefaultIfEmpty(0).Max() + 1;
                    var instances = store.Get(id, new[] { "Instances" })["Instances"]?.DeepClone().AsArray() ?? new JsonArray();
                    instances.Add(new JsonObject
                    {
                        ["InstanceId"] = instanceId, ["State"] = "Active", ["TriggerTime"] = time, ["TriggerEntity"] = user, ["TriggerEvent"] = "ManualAction",
                        ["AckTime"] = null, ["AckBy"] = null, ["InvestigatedBy"] = null, ["InvestigatedTime"] = null,
                    });
                    store.Change(id, new JsonObject { ["Instances"] = instances });
                }
                var triggered = new JsonObject
                {
                    ["EventType"] = "AlarmTriggered", ["SourceEntity"] = id.ToString(), ["SourceEntityDesc"] = (string)alarm["Name"], ["InstanceId"] = instanceId,
                    ["Priority"] = (int?)alarm["Priority"] ?? 0, ["PropagationLevel"] = 0, ["TriggerEntity"] = user,
                    ["TriggerEntityDesc"] = (string)((JsonObject)context.Items["User"])["Name"], ["TriggerEvent"] = "ManualAction", ["TriggeredTime"] = time, ["Timestamp"] = time,
                };
                stream.Broadcast("eventReceived", triggered);
                foreach (var recipient in Recipients(alarm))
                {
                    stream.Broadcast("eventReceived", new JsonObject
                    {
                        ["UniqueId"] = Guid.NewGuid().ToString(),
                        ["SourceEntity"] = id.ToString(),
                        ["IsInMailbox"] = true,
                        ["PayloadType"] = "AlarmTriggered",
                        ["Payload"] = triggered.ToJsonString(),
                    }, (Guid)recipient["Id"]);
                }
                return Results.Ok(new JsonObject { ["Id"] = instanceId });
            });
            // A hot action of the user runs the macro it names.
            app.MapPost("/v2/entities/Users/executehotaction", async (HttpContext context) =>
            {
                var body = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                var action = (((JsonObject)context.Items["User"])["HotActions"]?.AsArray() ?? new JsonArray()).FirstOrDefault(x => (string)x["Id"] == (string)body["Id"]);
                return action != null && Run(store, Guid.Parse((string)action["MacroId"])) ? Results.Ok(new JsonObject()) : Results.NotFound();
            });
            app.MapPost("/v2/Entities/{id:guid}/Execute", (Guid id) => Run(store, id) ? Results.Ok(new JsonObject()) : Results.NotFound());
            // A message joins the messages the user holds, and reaches the user's devices as a
            // notification kept in their inbox, whose payload is the message action.
            app.MapPost("/v2/Entities/{id:guid}/SendMessage", async (HttpContext context, Guid id) =>
            {
                var user = store.Get(id, new[] { "Messages" });
                if (user == null || (string)user["EntityType"] != "Users")
                    return Results.NotFound();
                string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
                var messages = user["Messages"]?.DeepClone().AsArray() ?? new JsonArray();
                messages.Add(new JsonObject { ["From"] = UserId(context).ToString(), ["Body"] = body });
                store.Change(id, new JsonObject { ["Messages"] = messages });
                var action = new JsonObject { ["Timestamp"] = DateTime.UtcNow.ToString("o"), ["Message"] = (string)JsonNode.Parse(body)?["Message"] };
                stream.Broadcast("eventReceived", new JsonObject
                {
                    ["UniqueId"] = Guid.NewGuid().ToString(),
                    ["SourceEntity"] = UserId(context).ToString(),
                    ["IsInMailbox"] = true,
                    ["PayloadType"] = "SendMessageAction",
                    ["Payload"] = action.ToJsonString(),
                }, id);
                return Results.Ok(new JsonObject());
            });
            app.MapPut("/v2/Entities/{id:guid}", async (HttpContext context, Guid id) =>
                store.Change(id, (await JsonNode.ParseAsync(context.Request.Body)).AsObject()) ? Results.Ok(new JsonObject()) : Results.NotFound());
            app.MapGet("/v2/Entities/{id:guid}/UserSettings", (Guid id) => store.Get(id, new[] { "UserSettings" })?["UserSettings"] ?? new JsonArray());
            // A setting added (POST) or replaced by its id (PUT): the one with its id gives way to it.
            app.MapMethods("/v2/Entities/{id:guid}/UserSettings/{setting:guid?}", new[] { "POST", "PUT" }, async (HttpContext context, Guid id) =>
            {
                var setting = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                var settings = store.Get(id, new[] { "UserSettings" })?["UserSettings"]?.AsArray() ?? new JsonArray();
                var kept = settings.Where(x => (Guid)x["Id"] != (Guid)setting["Id"]).Select(x => x.DeepClone()).Append(setting);
                return store.Change(id, new JsonObject { ["UserSettings"] = new JsonArray(kept.ToArray()) }) ? Results.Ok(new JsonObject()) : Results.NotFound();
            });
        }

        private static IEnumerable<JsonNode> Recipients(JsonObject alarm) => alarm["Recipients"]?.AsArray() ?? new JsonArray();

        private static JsonObject Instance(EntityStore store, int? instance) =>
            Instances(store).FirstOrDefault(x => (int?)x["InstanceId"] == instance);

        private static readonly object InstancesLock = new object();

        /// <summary>
        /// The instances of the alarms: an alarm's own fields hold its first instance, and its
        /// Instances those triggered since, each read as the alarm with the instance's fields.
        /// </summary>
        private static IEnumerable<JsonObject> Instances(EntityStore store) =>
            store.Query(x => (string)x["EntityType"] == "Alarms").Select(x => x.AsObject()).SelectMany(alarm =>
                (alarm["InstanceId"] != null ? new[] { alarm } : new JsonObject[0]).Concat((alarm["Instances"]?.AsArray() ?? new JsonArray()).Select(instance =>
                {
                    var view = alarm.DeepClone().AsObject();
                    foreach (var pair in instance.AsObject())
                        view[pair.Key] = pair.Value?.DeepClone();
                    return view;
                })));

        /// <summary>
        /// Sets fields of one instance of an alarm (its first when none is named); false when the
        /// alarm has no such instance.
        /// </summary>
        internal static bool ChangeInstance(EntityStore store, Guid id, int? instanceId, JsonObject values)
        {
            lock (InstancesLock)
            {
                var alarm = store.Get(id, new[] { "InstanceId", "Instances" });
                if (alarm == null || instanceId == null || (int?)alarm["InstanceId"] == instanceId)
                    return store.Change(id, values);
                var instances = alarm["Instances"]?.DeepClone().AsArray() ?? new JsonArray();
                var instance = instances.FirstOrDefault(x => (int?)x["InstanceId"] == instanceId);
                if (instance == null)
                    return false;
                foreach (var pair in values)
                    instance[pair.Key] = pair.Value?.DeepClone();
                return store.Change(id, new JsonObject { ["Instances"] = instances });
            }
        }

        /// <summary>
        /// A macro's run: it counts its runs, keeps the time of the last and prints the run.
        /// </summary>
        private static bool Run(EntityStore store, Guid id)
        {
            var macro = store.Get(id, new[] { "Name", "Runs" });
            if (macro == null || (string)macro["EntityType"] != "Macros")
                return false;
            int runs = ((int?)macro["Runs"] ?? 0) + 1;
            Console.WriteLine($"macro ran: {macro["Name"]} (run {runs})");
            return store.Change(id, new JsonObject { ["Runs"] = runs, ["LastRunTime"] = DateTime.UtcNow.ToString("o") });
        }
    }
}
