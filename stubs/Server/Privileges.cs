// Part of the server stand-in: the privileges the signed-on user holds on an entity, which are
// the user's own privileges on every entity there is.
using System;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Privileges
    {
        public static void Map(WebApplication app, EntityStore store)
        {
            // The id is read here rather than constrained in the route, so that a narrower answer
            // mapped beside this one is taken first.
            app.MapGet("/v2/Entities/{id}/entityPrivileges", (HttpContext context, string id) =>
                Guid.TryParse(id, out Guid entityId) && store.Get(entityId, new[] { "Id" }) != null
                    ? Results.Content((((JsonObject)context.Items["User"])["Privileges"] ?? new JsonArray()).ToJsonString(), "application/json")
                    : Results.NotFound());
        }
    }
}
