// Part of the server stand-in: the REST calls of the client, answered from the entity store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Server
{
    /// <summary>
    /// Fixed ids of the things the stand-in is.
    /// </summary>
    public static class Ids
    {
        public static readonly Guid SystemConfiguration = new Guid("00000000-0000-0000-0000-000000000007");
        public static readonly Guid Directory = new Guid("5e1d0000-0000-4000-8000-000000000001");
        public static readonly Guid Server = new Guid("5e1d0000-0000-4000-8000-000000000002");
        public static readonly Guid MobileRole = new Guid("5e1d0000-0000-4000-8000-000000000003");
    }

    public static class Routes
    {
        public static void Map(WebApplication app, EntityStore store, EventStream stream)
        {
            app.MapGet("/serverInfo", () => new JsonObject { ["Load"] = 0, ["CertificateThumbprint"] = "" });
            app.MapGet("/serverInfo/addresses", () => new JsonObject { ["Servers"] = new JsonArray() });
            app.MapGet("/v2/help", () => new JsonObject { ["Version"] = "2.2.0.0" });
            app.MapGet("/v2", () => new JsonObject
            {
                ["RestVersion"] = "2.2",
                ["SecurityCenterVersion"] = "5.12.0.0",
                ["ApplicationPath"] = "",
                ["HttpPort"] = 0,
                ["HttpsPort"] = 0,
            });
            app.MapPost("/v2/Tokens", async (HttpContext context) =>
            {
                var request = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                var token = store.IssueToken((JsonObject)context.Items["User"], (double?)request["Duration"] ?? 60);
                return new JsonObject { ["Token"] = token.Token, ["ValidUntil"] = token.ValidUntil.ToString("o") };
            });

            app.MapGet("/v2/EntitiesStream", (HttpContext context) => stream.ServeAsync(context));
            app.MapPost("/v2/EntitiesStream/{id}/invoke", (HttpContext context, string id) => stream.InvokeAsync(context, id));

            app.MapGet("/v2/Entities", (HttpContext context) => Query(context, store));

            // The licence stand-in refuses: every flag off, no incident manager.
            app.MapGet($"/v2/Entities/{Ids.SystemConfiguration}/LicenseDetails", () => new JsonObject
            {
                ["SynergisFeaturesEnabled"] = false,
                ["AutoVuFeaturesEnabled"] = false,
                ["NumberOfIncidentManagers"] = 0,
                ["PlanManagerBasic"] = false,
                ["OmnicastFeaturesEnabled"] = false,
                ["MobileGpnsActivationToken"] = "",
                ["szPackageName"] = "",
                ["szSystemID"] = "",
                ["Version"] = 1,
            });

            app.MapGet("/v2/Tokens/IdentityClaims", (HttpContext context) =>
            {
                var user = (JsonObject)context.Items["User"];
                return new JsonObject
                {
                    ["UserId"] = (string)user["Id"],
                    ["UserName"] = (string)user["Name"],
                    ["GrantedPrivileges"] = Privileges.Granted(store, user),
                };
            });
            app.MapPost("/v2/entities/Users/currentuserinfo", (HttpContext context) =>
            {
                var user = (JsonObject)context.Items["User"];
                return new JsonObject
                {
                    ["UserGuid"] = (string)user["Id"],
                    ["IsAdministrator"] = (bool?)user["IsAdministrator"] ?? false,
                    ["UserName"] = (string)user["Name"],
                    ["DirectoryGuid"] = Ids.Directory.ToString(),
                };
            });

            // The features the mobile server role holds itself, then those the client registers.
            var features = (store.Get(Ids.MobileRole, new[] { "Features" })?["Features"]?.AsArray() ?? new JsonArray()).Select(x => x.DeepClone().AsObject()).ToList();
            app.MapGet("/Mobile/roleConfig", () => new JsonObject
            {
                ["Version"] = new JsonObject { ["Major"] = 1, ["Minor"] = 0, ["Build"] = 0, ["Revision"] = 0 },
                ["TokenDuration"] = (long)TimeSpan.FromDays(1).TotalMilliseconds,
                ["MaxNotificationsPerUser"] = 100,
                ["AdvancedSettings"] = store.Get(Ids.MobileRole, new[] { "AdvancedSettings" })?["AdvancedSettings"]?.DeepClone() ?? new JsonArray(),
                ["Features"] = Features(features),
            });
            // The server holds a key for the geocoding of the phones' location search.
            app.MapGet("/mobile/googleApiKeyState", () => new JsonObject { ["GoogleApiKeyState"] = "Set" });
            app.MapGet("/MobileFeatures", () => Features(features));
            // One feature with the configuration the role holds for it.
            app.MapGet("/MobileFeatures/{id:guid}", (Guid id) =>
            {
                lock (features)
                {
                    var feature = features.FirstOrDefault(x => Guid.TryParse((string)x["Descriptor"]["Id"], out Guid featureId) && featureId == id);
                    return feature == null ? Results.NotFound() : Results.Ok(feature.DeepClone());
                }
            });
            // Registered features are kept, enabled as their descriptor says by default or when the
            // EnabledFeatures setting (ids, as an administrator switches them on) names them.
            app.MapPost("/MobileFeatures", async (HttpContext context) =>
            {
                var descriptors = (await JsonNode.ParseAsync(context.Request.Body)).AsArray();
                lock (features)
                {
                    foreach (JsonNode descriptor in descriptors)
                    {
                        // A newer version of a feature the role holds keeps the role's configuration.
                        var held = features.FirstOrDefault(x => (string)x["Descriptor"]["Id"] == (string)descriptor["Id"]);
                        features.Remove(held);
                        features.Add(new JsonObject
                        {
                            ["Descriptor"] = descriptor.DeepClone(),
                            ["Enabled"] = ((bool?)descriptor["EnabledByDefault"] ?? false) || (app.Configuration["EnabledFeatures"] ?? "").Contains((string)descriptor["Id"], StringComparison.OrdinalIgnoreCase),
                            ["SpecificConfig"] = held?["SpecificConfig"]?.DeepClone(),
                            ["ServerSpecificConfig"] = held?["ServerSpecificConfig"]?.DeepClone(),
                        });
                    }
                }
                return Results.Ok();
            });
            app.MapPost("/MobilePushNotifications/Registration", () => new JsonObject { ["RegistrationId"] = Guid.NewGuid().ToString() });

            MapAction(app, store, "Unlock", new JsonObject { ["IsLocked"] = false });
            MapAction(app, store, "ArmZone", new JsonObject { ["ArmingState"] = "FullyArmed", ["IsArmed"] = true });
            MapAction(app, store, "DisarmZone", new JsonObject { ["ArmingState"] = "Disarmed", ["IsArmed"] = false });
            MapAction(app, store, "BypassInput", new JsonObject { ["BypassedState"] = "Bypassed" });
            MapAction(app, store, "UnbypassInput", new JsonObject { ["BypassedState"] = "NotBypassed" });
            // Manual recording of a camera.
            MapAction(app, store, "StartRecording", new JsonObject { ["RecordingState"] = "On" });
            MapAction(app, store, "StopRecording", new JsonObject { ["RecordingState"] = "Off" });
            // The active behaviour turns an output on, any other turns it off.
            app.MapPost("/v2/Entities/{id:guid}/TriggerOutput", async (HttpContext context, Guid id) =>
            {
                var behavior = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                bool active = Guid.TryParse((string)behavior["OutputBehaviorId"], out Guid behaviorId) && behaviorId == new Guid("00000000-0000-0000-0000-00000000000e");
                return store.Change(id, new JsonObject { ["OutputState"] = active ? "On" : "Off" }) ? Results.Ok(new JsonObject()) : Results.NotFound();
            });
            // The alternate acknowledgement (nack) closes an instance as the plain one does; the
            // event tells the recipients.
            foreach (string ack in new[] { "ackalarm", "nackalarm" })
                app.MapPost("/v2/entities/Alarms/" + ack, async (HttpContext context) =>
                {
                    var alarm = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                    if (!Guid.TryParse((string)alarm["AlarmId"], out Guid id) || !General.ChangeInstance(store, id, (int?)alarm["InstanceId"], new JsonObject { ["State"] = "Acked" }))
                        return Results.NotFound();
                    stream.Broadcast("eventReceived", new JsonObject { ["EventType"] = "AlarmAcknowledged", ["SourceEntity"] = id.ToString(), ["InstanceId"] = alarm["InstanceId"]?.DeepClone(), ["AckBy"] = (string)((JsonObject)context.Items["User"])["Id"] });
                    return Results.Ok(new JsonObject());
                });
        }

        /// <summary>
        /// An action on one entity that sets the given fields.
        /// </summary>
        private static void MapAction(WebApplication app, EntityStore store, string action, JsonObject values)
        {
            app.MapPost("/v2/Entities/{id:guid}/" + action, (Guid id) => store.Change(id, values) ? Results.Ok(new JsonObject()) : Results.NotFound());
        }

        /// <summary>
        /// Entities by id, type and a part of their name, with the fields asked for; a page of them
        /// (the first is 1) when a page and its size are given.
        /// </summary>
        private static JsonArray Query(HttpContext context, EntityStore store)
        {
            string[] types = List(context, "EntityTypes");
            string[] ids = List(context, "Guids");
            string name = context.Request.Query["Name"];
            JsonArray found = store.Query(x => (types.Length == 0 || types.Contains((string)x["EntityType"], StringComparer.OrdinalIgnoreCase))
                && (ids.Length == 0 || ids.Contains((string)x["Id"], StringComparer.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(name) || ((string)x["Name"] ?? "").Contains(name, StringComparison.OrdinalIgnoreCase)),
                List(context, "Fields"));
            if (!int.TryParse(context.Request.Query["Page"], out int page) || !int.TryParse(context.Request.Query["PageSize"], out int size))
                return found;
            return new JsonArray(found.Skip((page - 1) * size).Take(size).Select(x => x.DeepClone()).ToArray());
        }

        private static JsonArray Features(List<JsonObject> features)
        {
            lock (features)
            {
                return new JsonArray(features.Select(x => x.DeepClone()).ToArray());
            }
        }

        private static string[] List(HttpContext context, string name)
        {
            string value = context.Request.Query.FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
