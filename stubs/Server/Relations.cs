// Part of the server stand-in: an intrusion area's inputs and members, an intrusion unit's areas,
// an input's cameras and a plate reader's devices: the entities whose ids it lists under the
// relation's name in entities.json (none when it lists none), with the fields asked for; a map's
// view area presets, the objects it lists; a sequence's members, the objects it lists (a camera
// and its dwell each), and a tile layout's content (its pattern and the entities in its tiles).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Relations
    {
        public static void Map(WebApplication app, EntityStore store)
        {
            app.MapGet("/v2/Entities/{id:guid}/{relation:regex(^(Inputs|Members|Devices|IntrusionAreas|Cameras|ViewAreaPresets)$)}", (HttpContext context, Guid id, string relation) =>
            {
                JsonObject entity = store.Get(id, new[] { relation });
                if (entity == null)
                {
                    return Results.NotFound();
                }
                var list = entity[relation] as JsonArray ?? new JsonArray();
                if (list.Any(x => x is JsonObject))
                {
                    return Results.Content(list.ToJsonString(), "application/json");
                }
                var ids = list.Select(x => (string)x).ToList();
                string fields = context.Request.Query["Fields"];
                return Results.Content(store.Query(x => ids.Contains((string)x["Id"], StringComparer.OrdinalIgnoreCase),
                    (fields ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)).ToJsonString(), "application/json");
            });
            app.MapGet("/v2/Entities/{id:guid}/Content", (Guid id) =>
                store.Get(id, new[] { "Content" })?["Content"] is JsonObject content
                    ? Results.Content(content.ToJsonString(), "application/json")
                    : Results.NotFound());
        }
    }
}
