/*
 * Turns the rows of a correlation report into typed datum rows. GetRows splits the response body
 * into rows of tokens, and ParseSpecificResponse reads each row by column position into a
 * DatumResult. GetResults then hands the same rows out as the general report-instance type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// The data of correlation reports: one row a datum (source id, data type, source role, time, latitude, longitude,
    /// additional parameters).
    /// </summary>
    public class CorrelatedDatumReportResult : ReportResult, ICorrelatedDatumReportResult
    {
        /// <summary>
        /// Starts empty, so GetResults gives an empty list for a result that was never parsed.
        /// </summary>
        public List<IDatumResult> DatumResults { get; private set; } = new List<IDatumResult>();

        public CorrelatedDatumReportResult()
        {
        }

        public CorrelatedDatumReportResult(JObject obj) : base(obj)
        {
        }

        public override IList<IReportInstanceResult> GetResults()
        {
            // Builds a new list on each call, so adding to or removing from it leaves DatumResults
            // unchanged.
            return DatumResults.Cast<IReportInstanceResult>().ToList();
        }

        protected override void ParseSpecificResponse(JObject body)
        {
            // Replaced rather than appended to, so parsing a second body drops the rows of the
            // first.
            DatumResults = new List<IDatumResult>();
            foreach (List<JToken> tokens in GetRows(body))
            {
                // Columns are read by position 0 to 6, so the server's column order must match. A
                // row with fewer than seven tokens makes the list indexer throw
                // ArgumentOutOfRangeException.
                DatumResults.Add(new DatumResult
                {
                    SourceId = tokens[0].ToSafeValue<string>(),
                    DataType = tokens[1].ToSafeValue<Guid>(),
                    SourceRole = tokens[2].ToSafeValue<Guid>(),
                    TimestampUtc = tokens[3].ToSafeValue<DateTime>(),
                    Latitude = tokens[4].ToSafeValue<double>(),
                    Longitude = tokens[5].ToSafeValue<double>(),
                    AdditionalParameters = tokens[6].ToSafeValue<string>(),
                });
            }
        }

        /// <summary>
        /// One parsed row, holding the datum's source, its data type and role, its time, its
        /// position and its extra parameters.
        /// </summary>
        public class DatumResult : ReportInstanceResult, IDatumResult
        {
            public string SourceId { get; set; }
            public Guid DataType { get; set; }
            public Guid SourceRole { get; set; }
            public DateTime TimestampUtc { get; set; }
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public string AdditionalParameters { get; set; }
        }
    }
}
