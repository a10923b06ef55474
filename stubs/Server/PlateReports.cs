// Part of the server stand-in: the reads and hits reports of the licence plate pages. A plate
// reader holds its reads, and its hits: a read a hit rule matched.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class PlateReports
    {
        // The hit types in the order of their numbers in a hit row.
        private static readonly string[] HitTypes = { "Hotlist", "Overtime", "Permit", "SharedPermit" };

        public static void Map(WebApplication app, EntityStore store)
        {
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
    }
}
