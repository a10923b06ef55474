// Part of the server stand-in: the door calls. A door holds its unlock schedule override and its
// activities, each naming the cardholder it is of, if any.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Doors
    {
        public static void Map(WebApplication app, EntityStore store)
        {
            // The override of the unlock schedule: null when the door has none.
            app.MapGet("/v2/Entities/{id:guid}/AutoUnlockOverride", (Guid id) =>
            {
                JsonObject door = store.Get(id, new[] { "AutoUnlockOverride" });
                return door == null ? Results.NotFound() : Results.Content(door["AutoUnlockOverride"]?.ToJsonString() ?? "null", "application/json");
            });
            app.MapPost("/v2/Entities/{id:guid}/AutoUnlockOverride", (HttpContext context, Guid id) => SetOverrideAsync(context, store, id));
            app.MapPut("/v2/Entities/{id:guid}/AutoUnlockOverride", (HttpContext context, Guid id) => SetOverrideAsync(context, store, id));
            app.MapDelete("/v2/Entities/{id:guid}/AutoUnlockOverride", (Guid id) =>
                store.Change(id, new JsonObject { ["AutoUnlockOverride"] = null }) ? Results.Ok(new JsonObject()) : Results.NotFound());

            // The activities of the named doors, as the door holds them.
            app.MapGet("/v2/reports/DoorActivities", (HttpContext context) =>
            {
                string doors = context.Request.Query["Doors"];
                var named = (doors ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                                         .Select(id => Guid.TryParse(id, out Guid doorId) ? store.Get(doorId, new[] { "Activities" }) : null);
                return Activities(context, store, named, activity => true);
            });

            // The activities of cardholders at every door.
            app.MapGet("/v2/reports/CardholderActivities", (HttpContext context) =>
                Activities(context, store, store.Query(x => (string)x["EntityType"] == "Doors", new[] { "Activities" }), activity => activity["Cardholder"] != null));
        }

        /// <summary>
        /// The doors' activities that pass the filter, one row an activity with the cells of an access
        /// control event, and the names of the cardholders and doors they name when the
        /// query asks for them.
        /// </summary>
        private static JsonObject Activities(HttpContext context, EntityStore store, IEnumerable<JsonNode> doors, Func<JsonNode, bool> filter)
        {
            var rows = new JsonArray();
            var lookup = new JsonObject();
            foreach (JsonNode door in doors)
            {
                foreach (JsonNode activity in door?["Activities"]?.AsArray() ?? new JsonArray())
                {
                    if (!filter(activity))
                    {
                        continue;
                    }
                    var row = new JsonArray(Enumerable.Range(0, 24).Select(x => (JsonNode)null).ToArray());
                    row[0] = rows.Count + 1;
                    row[1] = activity["Timestamp"]?.DeepClone();
                    row[2] = activity["EventType"]?.DeepClone();
                    row[12] = activity["Cardholder"]?.DeepClone();
                    row[16] = door["Id"]?.DeepClone();
                    rows.Add(row);
                    foreach (string id in new[] { (string)row[12], (string)row[16] })
                    {
                        if (Guid.TryParse(id, out Guid entityId))
                        {
                            lookup[id] = store.Get(entityId, new[] { "Name" })?["Name"]?.DeepClone();
                        }
                    }
                }
            }
            var result = new JsonObject
            {
                ["Successful"] = true,
                ["LastResult"] = true,
                ["Results"] = new JsonArray(new JsonObject { ["Rows"] = rows }),
            };
            if (bool.TryParse(context.Request.Query["EntityLookup"], out bool entityLookup) && entityLookup)
            {
                result["EntityLookup"] = lookup;
            }
            return result;
        }

        private static async Task<IResult> SetOverrideAsync(HttpContext context, EntityStore store, Guid id)
        {
            var value = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
            return store.Change(id, new JsonObject { ["AutoUnlockOverride"] = value }) ? Results.Ok(new JsonObject()) : Results.NotFound();
        }
    }
}
