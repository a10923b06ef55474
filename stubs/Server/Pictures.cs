// Part of the server stand-in: an entity's files cache (a user's picture), each file kept on the
// entity under its id.
using System;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Pictures
    {
        public static void Map(WebApplication app, EntityStore store)
        {
            JsonObject Files(Guid id) => store.Get(id, new[] { "FilesCache" })?["FilesCache"]?.DeepClone().AsObject() ?? new JsonObject();

            app.MapPost("/v2/Entities/{id:guid}/FilesCache/{file:guid}", async (HttpContext context, Guid id, Guid file) =>
            {
                var item = await JsonNode.ParseAsync(context.Request.Body);
                var files = Files(id);
                files[file.ToString()] = item.DeepClone();
                return store.Change(id, new JsonObject { ["FilesCache"] = files }) ? Results.Ok(item) : Results.NotFound();
            });
            app.MapGet("/v2/Entities/{id:guid}/FilesCache/{file:guid}", (Guid id, Guid file) =>
                Files(id)[file.ToString()] is JsonNode item ? Results.Ok(item) : Results.NotFound());
            app.MapDelete("/v2/Entities/{id:guid}/FilesCache/{file:guid}", (Guid id, Guid file) =>
            {
                var files = Files(id);
                files.Remove(file.ToString());
                return store.Change(id, new JsonObject { ["FilesCache"] = files }) ? Results.Ok(new JsonObject()) : Results.NotFound();
            });
        }
    }
}
