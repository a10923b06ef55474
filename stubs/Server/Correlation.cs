// Part of the server stand-in: the correlation reports. A correlation role holds its data types
// (with their descriptors and state management) and its datums, each with its age in minutes at
// the stand-in's start, its place, its parameters and its extended information; a gunshot
// detection role holds its gunshots for the gunshot report, each with its age in minutes too; the
// incident report gives the "Incident" entities, each with its age in minutes as well, and a new
// incident is added to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Correlation
    {
        private static readonly Guid ListAllDatasources = new Guid("ee8cecf0-8e0d-4d62-950a-470f91876080");
        private static readonly Guid GetAllCorrelatedData = new Guid("c7987d9e-cdd8-4e62-89b9-f07025de61f3");
        private static readonly Guid GetCorrelatedDataForTypes = new Guid("aaf2363d-51c1-4078-918e-6b43e9d5f7c0");
        private static readonly Guid GetDatumsById = new Guid("2de4b922-89c0-4f64-9697-8197236c419c");
        private static readonly Guid DefaultTextSearch = new Guid("6d1d2510-c956-4bbb-8bcd-9beb0685796e");
        private static readonly Guid GetExtendedInformation = new Guid("5b3f0e6a-9c41-4d7e-a2b8-1f6d3c8e7a90");
        private static readonly Guid GunshotReport = new Guid("86598872-97ef-412c-87ad-03bcb338deb2");

        public static void Map(WebApplication app, EntityStore store)
        {
            DateTime started = DateTime.UtcNow;
            MapIncidents(app, store, started);
            app.MapGet("/v2/reports/CustomReport", (HttpContext context) =>
            {
                Guid.TryParse(context.Request.Query["CustomReportId"], out Guid report);
                string filterData = context.Request.Query["FilterData"];
                JsonObject filter = string.IsNullOrEmpty(filterData) || report == GunshotReport ? new JsonObject() : JsonNode.Parse(filterData).AsObject();
                var roles = store.Query(x => (string)x["EntityType"] == "Roles" && x["DataTypes"] != null).Select(x => x.AsObject()).ToList();
                var datums = roles.SelectMany(role => role["Datums"]?.AsArray().Select(x => x.AsObject()) ?? Enumerable.Empty<JsonObject>(),
                    (role, datum) => (Role: (string)role["Id"], Datum: datum));
                IEnumerable<JsonObject> rows;
                if (report == ListAllDatasources)
                {
                    rows = roles.SelectMany(role => role["DataTypes"].AsArray(), (role, type) => new JsonObject
                    {
                        ["Role"] = (string)role["Id"],
                        ["Type"] = (string)type["Type"],
                        ["Name"] = (string)type["Name"],
                        ["IsEventDriven"] = (bool?)type["IsEventDriven"] ?? false,
                        ["Geofence"] = Guid.Empty.ToString(),
                        ["Descriptor"] = type["Descriptor"]?.ToJsonString(),
                        ["StateManagement"] = type["StateManagement"]?.ToJsonString(),
                    });
                }
                else if (report == GetAllCorrelatedData || report == GetCorrelatedDataForTypes)
                {
                    var types = filter["TypeGuids"]?.AsArray().Select(x => Guid.Parse((string)x)).ToList();
                    var terms = filter["AdditionalQueryParameters"]?.AsArray() ?? new JsonArray();
                    rows = datums.Where(x => (types == null || types.Contains(Guid.Parse((string)x.Datum["Type"])))
                            && Near(filter["Parameters"], x.Datum, started) && terms.All(term => Matches(term, x.Datum)))
                        .Select(x => Row(x.Role, x.Datum, started));
                }
                else if (report == GetDatumsById)
                {
                    var keys = filter["Keys"]?.AsArray() ?? new JsonArray();
                    rows = datums.Where(x => keys.Any(key => IsDatum(key, x.Role, x.Datum))).Select(x => Row(x.Role, x.Datum, started));
                }
                else if (report == DefaultTextSearch)
                {
                    string text = (string)filter["DefaultText"] ?? "";
                    rows = datums.Where(x => Contains((string)x.Datum["SourceId"], text)
                            || (x.Datum["Parameters"]?.AsObject().Any(p => Contains(p.Value?.ToString(), text)) ?? false))
                        .Select(x => Row(x.Role, x.Datum, started));
                }
                else if (report == GetExtendedInformation)
                {
                    var terms = filter["SearchTerms"]?.AsArray() ?? new JsonArray();
                    rows = terms.SelectMany(term => datums.Where(x => IsDatum(term["Datum"], x.Role, x.Datum)), (term, x) => new JsonObject
                    {
                        ["Key"] = (string)term["Key"],
                        ["Value"] = x.Datum["Extended"]?[(string)term["Key"]]?.ToString(),
                    }).Where(x => x["Value"] != null);
                }
                else if (report == GunshotReport)
                {
                    rows = Gunshots(store, filterData, started);
                }
                else
                {
                    return Results.NotFound();
                }

                int.TryParse(context.Request.Query["MaxResultsCount"], out int max);
                return Results.Json(new JsonObject
                {
                    ["Successful"] = true,
                    ["LastResult"] = true,
                    ["Results"] = new JsonArray(new JsonObject { ["Rows"] = new JsonArray((max > 0 ? rows.Take(max) : rows).ToArray<JsonNode>()) }),
                });
            });
        }

        /// <summary>
        /// The incident report: one row an "Incident" entity created within the bounds asked, with
        /// the cells the incident report result takes by position.
        /// </summary>
        private static void MapIncidents(WebApplication app, EntityStore store, DateTime started)
        {
            app.MapGet("/v2/reports/Incidents", (HttpContext context) =>
            {
                var query = context.Request.Query;
                DateTime Bound(string name, DateTime otherwise) => query[name].Count == 0 ? otherwise
                    : DateTime.Parse(query[name], null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                DateTime start = Bound("CreationTimeStart", DateTime.MinValue), end = Bound("CreationTimeEnd", DateTime.MaxValue);
                var rows = new List<JsonNode>();
                foreach (JsonObject incident in store.Query(x => (string)x["EntityType"] == "Incident"))
                {
                    DateTime created = (DateTime?)incident["Created"] ?? Timestamp(incident, started);
                    if (created < start || created > end)
                        continue;
                    var row = new JsonArray(Enumerable.Range(0, 17).Select(x => (JsonNode)null).ToArray());
                    row[0] = (string)incident["Id"];
                    row[7] = created;
                    row[11] = created;
                    row[3] = (string)incident["Notes"];
                    row[14] = (string)incident["Name"];
                    row[15] = (double?)incident["Latitude"] ?? 0;
                    row[16] = (double?)incident["Longitude"] ?? 0;
                    rows.Add(row);
                }
                int.TryParse(query["MaxResultsCount"], out int max);
                return new JsonObject
                {
                    ["Successful"] = true,
                    ["LastResult"] = true,
                    ["Results"] = new JsonArray(new JsonObject { ["Rows"] = new JsonArray((max > 0 ? rows.Take(max) : rows).ToArray()) }),
                };
            });
            // A new incident, stored as an "Incident" entity created now; refused without a title.
            app.MapPost("/v2/entities/SystemConfigurations/incident", async (HttpContext context) =>
            {
                var body = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
                if (string.IsNullOrWhiteSpace((string)body["Title"]))
                    return Results.BadRequest();
                var id = Guid.NewGuid();
                store.Add(new JsonObject
                {
                    ["Id"] = id.ToString(),
                    ["EntityType"] = "Incident",
                    ["Name"] = (string)body["Title"],
                    ["Notes"] = (string)body["Notes"],
                    ["Created"] = DateTime.UtcNow,
                    ["Latitude"] = (double?)body["Latitude"] ?? 0,
                    ["Longitude"] = (double?)body["Longitude"] ?? 0,
                    ["References"] = body["References"]?.DeepClone(),
                });
                return Results.Json(new { id }, statusCode: 201);
            });
        }

        /// <summary>
        /// The gunshots the roles hold, as the gunshot report gives them, for its XML filter: the
        /// archived (inactive) ones only when asked, one alone when its event id is named.
        /// </summary>
        private static IEnumerable<JsonObject> Gunshots(EntityStore store, string filterData, DateTime started)
        {
            XElement filter = string.IsNullOrEmpty(filterData) ? new XElement("GunshotXmlReportFilter") : XElement.Parse(filterData);
            bool archived = (bool?)filter.Element("IncludeArchived") ?? false;
            string eventId = filter.Element("EventId")?.Value;
            return store.Query(x => (string)x["EntityType"] == "Roles" && x["Gunshots"] != null).Select(x => x.AsObject())
                .SelectMany(role => role["Gunshots"].AsArray().Select(x => x.AsObject()), (role, shot) =>
                {
                    var row = JsonNode.Parse(shot.ToJsonString()).AsObject();
                    row.Remove("AgeMinutes");
                    row["SourceRole"] = (string)role["Id"];
                    row["Timestamp"] = Timestamp(shot, started);
                    return row;
                })
                .Where(x => (archived || (bool)x["IsActive"]) && (string.IsNullOrEmpty(eventId) || x["Id"].ToString() == eventId));
        }

        /// <summary>
        /// A datum as the report rows give it: source id, type, role, time, place and parameters.
        /// </summary>
        private static JsonObject Row(string role, JsonObject datum, DateTime started)
        {
            return new JsonObject
            {
                ["SourceId"] = (string)datum["SourceId"],
                ["Type"] = (string)datum["Type"],
                ["Role"] = role,
                ["Timestamp"] = Timestamp(datum, started),
                ["Latitude"] = (double)datum["Latitude"],
                ["Longitude"] = (double)datum["Longitude"],
                ["Parameters"] = datum["Parameters"]?.ToJsonString() ?? "{}",
            };
        }

        private static DateTime Timestamp(JsonObject datum, DateTime started) => started.AddMinutes(-((double?)datum["AgeMinutes"] ?? 0));

        private static bool IsDatum(JsonNode key, string role, JsonObject datum)
        {
            return key != null && Guid.Parse((string)key["SourceRole"]) == Guid.Parse(role)
                && Guid.Parse((string)key["DataType"]) == Guid.Parse((string)datum["Type"])
                && (string)key["SourceId"] == (string)datum["SourceId"];
        }

        /// <summary>
        /// Within the radius of the place (anywhere when the place is unknown) and the time window
        /// up to the time.
        /// </summary>
        private static bool Near(JsonNode parameters, JsonObject datum, DateTime started)
        {
            if (parameters == null)
                return true;
            DateTime time = DateTime.Parse((string)parameters["TimeUtc"], null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            DateTime timestamp = Timestamp(datum, started);
            if (timestamp > time || timestamp < time - TimeSpan.Parse((string)parameters["TimeWindow"]))
                return false;
            JsonNode location = parameters["Location"];
            if (location == null || ((bool?)location["IsUnknown"] ?? false))
                return true;
            const double EarthRadiusFeet = 20902231;
            double lat1 = Radians(location["Latitude"]), lat2 = Radians(datum["Latitude"]);
            double dLat = lat2 - lat1, dLon = Radians(datum["Longitude"]) - Radians(location["Longitude"]);
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * EarthRadiusFeet * Math.Asin(Math.Sqrt(a)) <= (double)parameters["RadiusFeet"];
        }

        private static double Radians(JsonNode degrees) => double.Parse(degrees.ToString(), System.Globalization.CultureInfo.InvariantCulture) * Math.PI / 180;

        /// <summary>
        /// A condition on a parameter: equal to the value (0), or not in its comma separated list (1).
        /// </summary>
        private static bool Matches(JsonNode term, JsonObject datum)
        {
            string value = datum["Parameters"]?[(string)term["Field"]]?.ToString();
            string expected = (string)term["Value"] ?? "";
            return (int)term["Comparison"] == 0 ? value == expected : !expected.Split(',').Contains(value);
        }

        private static bool Contains(string value, string text) => value?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;
    }
}
