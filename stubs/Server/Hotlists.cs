// Part of the server stand-in: the hot list calls of the licence plate pages.
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Hotlists
    {
        public static void Map(WebApplication app, EntityStore store)
        {
            // The fields a plate added to the hot list carries.
            app.MapGet("/v2/Entities/{id:guid}/Attributes", (Guid id) =>
            {
                JsonObject hotlist = store.Get(id, new[] { "Attributes" });
                return hotlist == null ? Results.NotFound() : Results.Content(hotlist["Attributes"]?.ToJsonString() ?? "[]", "application/json");
            });
            // A plate added to the hot list is kept in its Plates.
            app.MapPost("/v2/Entities/{id:guid}/Plate", async (HttpContext context, Guid id) =>
            {
                JsonNode plate = await JsonNode.ParseAsync(context.Request.Body);
                JsonObject hotlist = store.Get(id, new[] { "Plates" });
                if (hotlist == null)
                    return Results.NotFound();
                var plates = hotlist["Plates"]?.AsArray() ?? new JsonArray();
                plates.Add(plate);
                store.Change(id, new JsonObject { ["Plates"] = plates.DeepClone() });
                return Results.Ok(new JsonObject());
            });
        }
    }
}
