// Part of the server stand-in: the door calls. A door holds its unlock schedule override and its
// activities.
using System;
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

            // The activities of the named doors, as the door holds them, one row an activity with
            // the cells of an access control event.
            app.MapGet("/v2/reports/DoorActivities", (HttpContext context) =>
            {
                string doors = context.Request.Query["Doors"];
                var rows = new JsonArray();
                foreach (string id in (doors ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    JsonObject door = Guid.TryParse(id, out Guid doorId) ? store.Get(doorId, new[] { "Activities" }) : null;
                    foreach (JsonNode activity in door?["Activities"]?.AsArray() ?? new JsonArray())
                    {
                        var row = new JsonArray(Enumerable.Range(0, 24).Select(x => (JsonNode)null).ToArray());
                        row[0] = rows.Count + 1;
                        row[1] = activity["Timestamp"]?.DeepClone();
                        row[2] = activity["EventType"]?.DeepClone();
                        row[16] = door["Id"]?.DeepClone();
                        rows.Add(row);
                    }
                }
                return new JsonObject
                {
                    ["Successful"] = true,
                    ["LastResult"] = true,
                    ["Results"] = new JsonArray(new JsonObject { ["Rows"] = rows }),
                };
            });
        }

        private static async Task<IResult> SetOverrideAsync(HttpContext context, EntityStore store, Guid id)
        {
            var value = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
            return store.Change(id, new JsonObject { ["AutoUnlockOverride"] = value }) ? Results.Ok(new JsonObject()) : Results.NotFound();
        }
    }
}
