// Part of the server stand-in: the privileges the signed-on user holds on an entity, which are
// the user's own privileges on every entity there is; an administrator holds every privilege of
// the system (its configuration lists them).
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
                    ? Results.Content(Granted(store, (JsonObject)context.Items["User"]).ToJsonString(), "application/json")
                    : Results.NotFound());
        }

        /// <summary>
        /// The privileges the user holds: every one the system has for an administrator, else the
        /// user's own.
        /// </summary>
        public static JsonArray Granted(EntityStore store, JsonObject user)
        {
            JsonNode privileges = (bool?)user["IsAdministrator"] == true
                ? store.Get(Ids.SystemConfiguration, new[] { "Privileges" })?["Privileges"]
                : user["Privileges"];
            return privileges?.DeepClone().AsArray() ?? new JsonArray();
        }
    }
}
