// Part of the server stand-in: the reads and hits reports of the licence plate pages. A plate
// reader holds its reads, and its hits: a read a hit rule matched. Each read has a picture of its
// plate and one of its context (the reader's view), drawn here, full size or as thumbnails as a
// report asks. A read or hit new to a reader goes on the event stream (LprRead from the reader's
// camera, LprHit from the reader).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SkiaSharp;

namespace Server
{
    public static class PlateReports
    {
        // The hit types in the order of their numbers in a hit row.
        private static readonly string[] HitTypes = { "Hotlist", "Overtime", "Permit", "SharedPermit" };

        public static void Map(WebApplication app, EntityStore store, EventStream stream)
        {
            // The reads and hits held at start are not new.
            var known = new HashSet<string>(store.Query(x => (string)x["EntityType"] == "LprUnits", new[] { "Reads", "Hits" })
                .SelectMany(x => (x["Reads"]?.AsArray() ?? new JsonArray()).Concat(x["Hits"]?.AsArray() ?? new JsonArray())).Select(x => (string)x["Id"]));
            store.Changed += (id, type) =>
            {
                if (type == "LprUnits")
                    SendNew(store, stream, known, id);
            };
            // One row a read, with the cells the read report result takes by position.
            app.MapGet("/v2/reports/Reads", (HttpContext context) => Report(context, store, 42, false));
            app.MapGet("/v2/reports/ReadById", (HttpContext context) => Report(context, store, 42, false));
            // One row a hit: the hit's cells, then those of the read the rule matched.
            app.MapGet("/v2/reports/Hits", (HttpContext context) => Report(context, store, 90, true));
        }

        private static JsonObject Report(HttpContext context, EntityStore store, int cells, bool hits)
        {
            var query = context.Request.Query;
            List<string> List(string name) => ((string)query[name] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            DateTime? Time(string value) => DateTime.TryParse(value, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var time) ? time : null;

            List<string> units = List("Units"), rules = List("HitRules"), types = List("HitTypes"), ids = List("ReadId");
            bool partial = string.Equals(query["PartialMatchPlates"], "true", StringComparison.OrdinalIgnoreCase);
            // A plate matches a token it holds when partial; else the whole plate, * standing for any letters.
            var plates = List("Plates").Select(x => new Regex(partial ? Regex.Escape(x) : "^" + Regex.Escape(x).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase)).ToList();
            DateTime? start = Time(query["TimeStart"]), end = Time(query["TimeEnd"]);
            string images = query["RetrieveImagesOptions"];

            var rows = new List<(DateTime Time, JsonArray Row)>();
            var names = new JsonObject();
            // No unit, or the system, names every plate reader.
            bool all = units.Count == 0 || units.Contains(Ids.SystemConfiguration.ToString());
            foreach (JsonObject unit in store.Query(x => (string)x["EntityType"] == "LprUnits" && (all || units.Contains((string)x["Id"])), new[] { "Name", "Reads", "Hits" }))
            {
                var reads = unit["Reads"]?.AsArray().Select(x => x.AsObject()).ToDictionary(x => (string)x["Id"]) ?? new Dictionary<string, JsonObject>();
                var found = hits
                    ? (unit["Hits"]?.AsArray() ?? new JsonArray()).Select(x => (Hit: x.AsObject(), Read: reads[(string)x["ReadId"]]))
                        .Where(x => (rules.Count == 0 || rules.Contains((string)x.Hit["RuleId"])) && (types.Count == 0 || types.Contains((string)x.Hit["HitType"])))
                    : reads.Values.Select(x => (Hit: (JsonObject)null, Read: x));
                foreach (var (hit, read) in found)
                {
                    var time = Time((string)read["Timestamp"]).Value;
                    if ((plates.Count > 0 && !plates.Any(x => x.IsMatch((string)read["Plate"]))) || (ids.Count > 0 && !ids.Contains((string)read["Id"])) || time < start || time >= end)
                        continue;
                    var row = new JsonArray(Enumerable.Range(0, cells).Select(x => (JsonNode)null).ToArray());
                    // The read's cells start at 13 in a hit row and at 0 in a read row; its unit comes first in a hit row.
                    int r = hits ? 13 : 0;
                    row[r] = (string)read["Id"];
                    row[r + (hits ? 1 : 2)] = (string)unit["Id"];
                    row[r + 8] = time.ToString("o");
                    row[r + 9] = time.ToString("o");
                    row[r + 13] = (string)read["Plate"];
                    row[r + 14] = (string)read["PlateState"];
                    // The plate's picture, then the context's, each full size then as a thumbnail.
                    int image = r + (hits ? 23 : 25);
                    if (images == "FullSize" || images == "Thumbnail")
                    {
                        bool thumbnail = images == "Thumbnail";
                        row[image + (thumbnail ? 1 : 0)] = Picture(read, (string)unit["Name"], false, thumbnail);
                        row[image + (thumbnail ? 3 : 2)] = Picture(read, (string)unit["Name"], true, thumbnail);
                    }
                    if (hits)
                    {
                        row[0] = (string)hit["Id"];
                        row[1] = (string)hit["RuleId"];
                        row[2] = time.ToString("o");
                        row[3] = time.ToString("o");
                        row[8] = Array.IndexOf(HitTypes, (string)hit["HitType"]);
                    }
                    else
                    {
                        row[23] = (unit["Hits"]?.AsArray() ?? new JsonArray()).Any(x => (string)x["ReadId"] == (string)read["Id"]);
                    }
                    rows.Add((time, row));
                    names[(string)unit["Id"]] = (string)unit["Name"];
                }
            }

            bool ascending = string.Equals(query["OrderResultByTimestampAscending"], "true", StringComparison.OrdinalIgnoreCase);
            var ordered = ascending ? rows.OrderBy(x => x.Time) : rows.OrderByDescending(x => x.Time);
            int max = int.TryParse(query["MaxResultsCount"], out int count) ? count : int.MaxValue;
            var answer = new JsonObject
            {
                ["Successful"] = true,
                ["LastResult"] = true,
                ["Results"] = new JsonArray(new JsonObject { ["Rows"] = new JsonArray(ordered.Take(max).Select(x => (JsonNode)x.Row).ToArray()) }),
            };
            if (string.Equals(query["EntityLookup"], "true", StringComparison.OrdinalIgnoreCase))
                answer["EntityLookup"] = names;
            return answer;
        }

        /// <summary>
        /// A read's picture as Base64 JPEG: its plate (the plate number and state on a plate), or its
        /// context (the reader's view: the plate, the reader's name and the time).
        /// </summary>
        private static string Picture(JsonObject read, string unit, bool context, bool thumbnail)
        {
            int width = context ? (thumbnail ? 160 : 640) : (thumbnail ? 120 : 480), height = context ? width * 3 / 4 : width / 4;
            float scale = width / (context ? 640f : 480f);
            using var surface = SKSurface.Create(new SKImageInfo(width, height));
            using var paint = new SKPaint { IsAntialias = true, TextSize = 40 * scale };
            SKCanvas canvas = surface.Canvas;
            canvas.Clear(context ? new SKColor(40, 50, 45) : SKColors.White);
            paint.Color = context ? SKColors.White : SKColors.Black;
            if (context)
            {
                canvas.DrawText(unit ?? "", 20 * scale, 60 * scale, paint);
                canvas.DrawText((string)read["Timestamp"] ?? "", 20 * scale, 120 * scale, paint);
                canvas.DrawRect(220 * scale, 300 * scale, 200 * scale, 60 * scale, paint);
                paint.Color = SKColors.Black;
                canvas.DrawText((string)read["Plate"] ?? "", 230 * scale, 345 * scale, paint);
            }
            else
            {
                paint.TextSize = 80 * scale;
                canvas.DrawText((string)read["Plate"] ?? "", 20 * scale, 90 * scale, paint);
                paint.TextSize = 24 * scale;
                canvas.DrawText((string)read["PlateState"] ?? "", 400 * scale, 30 * scale, paint);
            }
            using SKImage picture = surface.Snapshot();
            using SKData data = picture.Encode(SKEncodedImageFormat.Jpeg, 80);
            return Convert.ToBase64String(data.ToArray());
        }

        /// <summary>
        /// Sends the reads and hits of the reader that were not sent or held before.
        /// </summary>
        private static void SendNew(EntityStore store, EventStream stream, HashSet<string> known, Guid id)
        {
            JsonObject unit = store.Get(id, new[] { "Name", "Devices", "Reads", "Hits", "Latitude", "Longitude" });
            var reads = unit?["Reads"]?.AsArray().Select(x => x.AsObject()).ToList() ?? new List<JsonObject>();
            // A read comes from the reader's camera, when it has one.
            string camera = (string)unit?["Devices"]?.AsArray().FirstOrDefault() ?? id.ToString();
            JsonObject Read(JsonObject read, bool hit) => new JsonObject
            {
                ["EventType"] = "LprRead",
                ["SourceEntity"] = camera,
                ["Timestamp"] = (string)read["Timestamp"],
                ["Id"] = (string)read["Id"],
                ["UnitId"] = id.ToString(),
                ["DeviceId"] = camera,
                ["Plate"] = (string)read["Plate"],
                ["PlateState"] = (string)read["PlateState"],
                ["IsHit"] = hit,
                ["IsRealTime"] = true,
                ["Location"] = new JsonObject { ["Latitude"] = unit["Latitude"]?.DeepClone(), ["Longitude"] = unit["Longitude"]?.DeepClone() },
                ["LprThumbnailImage"] = Picture(read, (string)unit["Name"], false, true),
                ["ContextThumbnailImage"] = Picture(read, (string)unit["Name"], true, true),
            };
            var hits = unit?["Hits"]?.AsArray().Select(x => x.AsObject()).ToList() ?? new List<JsonObject>();
            foreach (var read in reads)
            {
                lock (known)
                    if (!known.Add((string)read["Id"]))
                        continue;
                stream.Broadcast("eventReceived", Read(read, hits.Any(x => (string)x["ReadId"] == (string)read["Id"])));
            }
            foreach (var hit in hits)
            {
                var read = reads.FirstOrDefault(x => (string)x["Id"] == (string)hit["ReadId"]);
                lock (known)
                    if (read == null || !known.Add((string)hit["Id"]))
                        continue;
                stream.Broadcast("eventReceived", new JsonObject
                {
                    ["EventType"] = "LprHit",
                    ["SourceEntity"] = id.ToString(),
                    ["Timestamp"] = (string)read["Timestamp"],
                    ["Id"] = (string)hit["Id"],
                    ["LprRuleId"] = (string)hit["RuleId"],
                    ["HitType"] = (string)hit["HitType"],
                    ["IsRealTime"] = true,
                    ["Read1"] = Read(read, true),
                });
            }
        }
    }
}
