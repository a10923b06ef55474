// Part of the server stand-in: an expired password. A user whose password expired is refused
// every call with the logon result and the system's password constraints, but the change of the
// expired password, signed with the old one. A signed-on user changes its own password the same way.
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Passwords
    {
        public static void Map(WebApplication app, EntityStore store)
        {
            app.Use(async (context, next) =>
            {
                if (context.Items["User"] is JsonObject user && (bool?)user["PasswordExpired"] == true
                    && !context.Request.Path.Equals("/ChangeExpiredPassword", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    await context.Response.WriteAsJsonAsync(new JsonObject
                    {
                        ["LogonResult"] = "PasswordExpired",
                        ["PasswordConstraints"] = store.Get(Ids.SystemConfiguration, new[] { "PasswordConstraints" })?["PasswordConstraints"]?.DeepClone(),
                    });
                    return;
                }
                await next();
            });

            // The new password replaces the old one, which the call is signed with.
            app.MapPost("/ChangeExpiredPassword", (HttpContext context) => ChangeAsync(context, store));
            // A signed-on user's change of its own password, which names the old one.
            app.MapPost("/v2/Entities/{id:guid}/SafeUpdatePassword", (HttpContext context, Guid id) =>
                id == Guid.Parse((string)((JsonObject)context.Items["User"])["Id"]) ? ChangeAsync(context, store) : Task.FromResult(Results.NotFound()));
        }

        /// <summary>
        /// The user's new password, kept when the old one matches.
        /// </summary>
        private static async Task<IResult> ChangeAsync(HttpContext context, EntityStore store)
        {
            var request = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
            var user = (JsonObject)context.Items["User"];
            string password = (string)request["New"];
            if (string.IsNullOrEmpty(password) || (string)request["Old"] != (string)user["Password"])
            {
                return Results.BadRequest(new JsonObject { ["Message"] = "The password was not changed" });
            }
            store.Change(Guid.Parse((string)user["Id"]), new JsonObject { ["Password"] = password, ["PasswordExpired"] = false });
            return Results.Ok(new JsonObject());
        }
    }
}
