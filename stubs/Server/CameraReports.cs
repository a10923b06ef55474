// Part of the server stand-in: the camera events and bookmarks. A camera holds its events (a type
// and how many minutes ago), its bookmarks (a time, a description, and whether it was added while
// playing back) and its feature capabilities (playback for a recording camera); a bookmark is
// reported as the event of its adding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class CameraReports
    {
        private static readonly object Adding = new object();

        public static void Map(WebApplication app, EntityStore store)
        {
            app.MapGet("/v2/reports/CameraEvents", (HttpContext context) => Report(context, store, false));
            app.MapGet("/v2/reports/Bookmarks", (HttpContext context) => Report(context, store, true));
            app.MapGet("/v2/Entities/{id:guid}/FeatureCapabilities", (Guid id) =>
                store.Get(id, new[] { "FeatureCapabilities" }) is JsonObject camera
                    ? Results.Content((camera["FeatureCapabilities"] ?? new JsonArray()).ToJsonString(), "application/json")
                    : Results.NotFound());
            app.MapPost("/v2/Entities/{id:guid}/AddBookmark", (Guid id, HttpContext context) => AddBookmarkAsync(context, store, id));
        }

        private static async Task<IResult> AddBookmarkAsync(HttpContext context, EntityStore store, Guid id)
        {
            var body = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
            var bookmark = new JsonObject
            {
                ["Time"] = ((DateTime?)body["Timestamp"] ?? DateTime.UtcNow).ToUniversalTime().ToString("o"),
                ["Description"] = (string)body["Description"] ?? "",
                ["Playback"] = (bool?)body["Playback"] ?? false,
            };
            lock (Adding)
            {
                JsonObject camera = store.Get(id, new[] { "Bookmarks" });
                if (camera == null || (string)camera["EntityType"] != "Cameras")
                {
                    return Results.NotFound();
                }
                var bookmarks = camera["Bookmarks"]?.DeepClone().AsArray() ?? new JsonArray();
                bookmarks.Add(bookmark);
                store.Change(id, new JsonObject { ["Bookmarks"] = bookmarks });
            }
            return Results.Ok(new JsonObject());
        }

        /// <summary>
        /// The events of the named cameras (all of them when none is named) of the types asked, in the
        /// time range, with the description filter on a bookmark's text; the bookmarks alone for the
        /// bookmark report. One row an event, with the cells of a camera event.
        /// </summary>
        private static JsonObject Report(HttpContext context, EntityStore store, bool bookmarksOnly)
        {
            var query = context.Request.Query;
            List<string> List(string name) => ((string)query[name] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            DateTime? Time(string value) => DateTime.TryParse(value, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var time) ? time : null;

            List<string> cameras = List("Cameras"), types = List("Events");
            string description = query["DescriptionFilter"];
            DateTime? start = Time(query["TimeStart"]), end = Time(query["TimeEnd"]);
            DateTime now = DateTime.UtcNow;

            var found = new List<(DateTime Time, string Type, string Notes, JsonObject Camera)>();
            foreach (JsonObject camera in store.Query(x => (string)x["EntityType"] == "Cameras" && (cameras.Count == 0 || cameras.Contains((string)x["Id"], StringComparer.OrdinalIgnoreCase)),
                                                      new[] { "Name", "Events", "Bookmarks" }))
            {
                if (!bookmarksOnly)
                {
                    foreach (JsonNode cameraEvent in camera["Events"]?.AsArray() ?? new JsonArray())
                        found.Add((now.AddMinutes(-(double)cameraEvent["AgeMinutes"]), (string)cameraEvent["Type"], "", camera));
                }
                foreach (JsonNode bookmark in camera["Bookmarks"]?.AsArray() ?? new JsonArray())
                {
                    string type = (bool?)bookmark["Playback"] == true ? "CameraPlaybackBookmarkAdded" : "CameraLiveBookmarkAdded";
                    found.Add((Time((string)bookmark["Time"]).Value, type, (string)bookmark["Description"], camera));
                }
            }

            var rows = found.Where(x => (bookmarksOnly || types.Count == 0 || types.Contains(x.Type)) && !(x.Time < start) && !(x.Time >= end)
                                        && (string.IsNullOrEmpty(description) || x.Notes.Contains(description, StringComparison.OrdinalIgnoreCase)));
            bool ascending = !string.Equals(query["SortOrder"], "Descending", StringComparison.OrdinalIgnoreCase);
            var ordered = (ascending ? rows.OrderBy(x => x.Time) : rows.OrderByDescending(x => x.Time))
                .Take(int.TryParse(query["MaxResultsCount"], out int max) ? max : int.MaxValue).ToList();

            var names = new JsonObject();
            var answer = new JsonObject
            {
                ["Successful"] = true,
                ["LastResult"] = true,
                ["Results"] = new JsonArray(new JsonObject
                {
                    ["Rows"] = new JsonArray(ordered.Select(x =>
                    {
                        names[(string)x.Camera["Id"]] = (string)x.Camera["Name"];
                        // Camera, archive source, time, time zone, type, custom event, value, notes, XML
                        // data, capabilities, encoder, usage, origin, media type, origin type.
                        return (JsonNode)new JsonArray((string)x.Camera["Id"], Guid.Empty.ToString(), x.Time.ToString("o"), "UTC", x.Type, 0, 0, x.Notes, "", 0,
                                                       Guid.Empty.ToString(), Guid.Empty.ToString(), Guid.Empty.ToString(), Guid.Empty.ToString(), 0);
                    }).ToArray()),
                }),
            };
            if (string.Equals(query["EntityLookup"], "true", StringComparison.OrdinalIgnoreCase))
                answer["EntityLookup"] = names;
            return answer;
        }
    }
}
