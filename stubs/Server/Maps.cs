// Part of the server stand-in: the map objects of a map, the patrollers and mobile applications on
// it, its default view and the system's default map. A map holds its objects; one linked to an
// entity bears that entity's name, and a shape carries its points and look in its XML data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Maps
    {
        // The map object type of each entity type placed by its own position.
        private static readonly Dictionary<string, string> DynamicTypes = new() { ["Applications"] = "7FAE4449-E93C-4A5A-82DA-3B1DFF04F7A7", ["Patrollers"] = "741C22C8-3E1C-4E0C-932B-5610ABF0B96C" };

        public static void Map(WebApplication app, EntityStore store)
        {
            // minimize=true leaves out the data; filter names the objects wanted (all when empty).
            app.MapGet("/v2/Entities/{id:guid}/mapobjects", (HttpContext context, Guid id) =>
            {
                JsonObject map = store.Get(id, new[] { "MapObjects" });
                if (map == null)
                    return Results.NotFound();
                bool minimize = !string.Equals(context.Request.Query["minimize"], "false", StringComparison.OrdinalIgnoreCase);
                string[] filter = ((string)context.Request.Query["filter"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                var objects = new JsonArray();
                foreach (JsonObject mapObject in map["MapObjects"]?.AsArray() ?? new JsonArray())
                {
                    if (filter.Length > 0 && !filter.Contains((string)mapObject["Guid"], StringComparer.OrdinalIgnoreCase))
                        continue;
                    var answer = (JsonObject)mapObject.DeepClone();
                    if (minimize)
                        answer.Remove("Data");
                    if (Guid.TryParse((string)answer["Link"], out Guid link))
                        answer["Name"] = store.Get(link, new[] { "Name" })?["Name"]?.DeepClone();
                    objects.Add(answer);
                }
                return Results.Content(objects.ToJsonString(), "application/json");
            });
            // The entities of the types asked that stand on the map by their own position (a
            // patroller, a mobile application where its device is), each as a map object bearing the entity's id.
            app.MapGet("/v2/Entities/{id:guid}/dynamicmapobjects", (HttpContext context, Guid id) =>
            {
                if (store.Get(id, new[] { "Name" }) == null)
                    return Results.NotFound();
                string[] types = ((string)context.Request.Query["entitytypes"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                var objects = new JsonArray();
                foreach (JsonObject entity in store.Query(x => DynamicTypes.ContainsKey((string)x["EntityType"]) && types.Contains((string)x["EntityType"], StringComparer.OrdinalIgnoreCase)
                    && x["Latitude"] != null && x["Longitude"] != null, new[] { "Name", "Latitude", "Longitude" }))
                    objects.Add(new JsonObject
                    {
                        ["Guid"] = (string)entity["Id"],
                        ["Type"] = DynamicTypes[(string)entity["EntityType"]],
                        ["Link"] = (string)entity["Id"],
                        ["Name"] = (string)entity["Name"],
                        ["Latitude"] = entity["Latitude"].DeepClone(),
                        ["Longitude"] = entity["Longitude"].DeepClone(),
                    });
                return Results.Content(objects.ToJsonString(), "application/json");
            });
            // The system's default map and a map's default view are kept in the entity under the
            // relation's name.
            app.MapGet("/v2/Entities/{id:guid}/{relation:regex(^(DefaultSystemMap|DefaultView)$)}", (Guid id, string relation) =>
                store.Get(id, new[] { relation })?[relation] is JsonObject value ? Results.Content(value.ToJsonString(), "application/json") : Results.NotFound());
        }
    }
}
