using System;
using System.Collections.Generic;
using System.Dynamic;
using Lantedor.Plugins.Correlation.Contracts;
using Newtonsoft.Json;

namespace Lantedor.Plugins.Correlation.Models
{
    /// <summary>
    /// One record of a correlation data source: who sent it (source role), its data type, its id
    /// within the source, when and where it happened, and its other values by field name.
    /// </summary>
    public class CorrelatedDatum
    {
        public string SourceId { get; set; }

        public Guid CorrelatedDatumType { get; set; }

        public Guid SourceRole { get; set; }

        public DateTime TimestampUtc { get; set; }

        public GeoCoordinate Location { get; set; } = new GeoCoordinate();

        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Reads a report row: source id, data type, source role, time, latitude, longitude and
        /// the additional parameters as a JSON object of strings.
        /// </summary>
        public void Populate(IDatatableModelLoader loader)
        {
            SourceId = loader.GetString(0);
            CorrelatedDatumType = loader.GetGuid(1);
            SourceRole = loader.GetGuid(2);
            TimestampUtc = loader.GetDateTime(3);
            Location = new GeoCoordinate(loader.GetDouble(4), loader.GetDouble(5));
            AdditionalParameters = loader.GetFieldCount() > 6 && !loader.IsNull(6)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(loader.GetString(6))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// The datum's values by name, as the templates of its descriptor read them: SourceId,
        /// TimestampUtc, Latitude, Longitude and the additional parameters.
        /// </summary>
        public ExpandoObject ToExpando()
        {
            var result = new ExpandoObject();
            IDictionary<string, object> items = result;
            items[nameof(SourceId)] = SourceId;
            items[nameof(TimestampUtc)] = TimestampUtc;
            items[nameof(Location.Latitude)] = Location?.Latitude;
            items[nameof(Location.Longitude)] = Location?.Longitude;
            foreach (var parameter in AdditionalParameters ?? new Dictionary<string, string>())
            {
                items[parameter.Key] = parameter.Value;
            }

            return result;
        }
    }
}
