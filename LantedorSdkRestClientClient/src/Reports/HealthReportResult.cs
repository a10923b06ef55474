/*
 * Turns a health report JSON body into typed health entries. ParseSpecificResponse reads each row
 * returned by GetRows, maps its columns by position into a HealthEntry, and collects the entries
 * in HealthEvents. GetResults then exposes those same entries as the generic IReportInstanceResult
 * list. HealthEvents stays null until ParseSpecificResponse has run, so parsing must happen before
 * GetResults is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class HealthReportResult : ReportResult, IHealthReportResult, IReportResult
    {
        public List<IHealthEntry> HealthEvents { get; private set; }

        public HealthReportResult() { }
        public HealthReportResult(JObject obj) : base(obj) { }

        /// <summary>
        /// If ParseSpecificResponse has not run yet, HealthEvents is null and Enumerable.Cast
        /// throws ArgumentNullException.
        /// </summary>
        public override IList<IReportInstanceResult> GetResults() => HealthEvents.Cast<IReportInstanceResult>().ToList();

        protected override void ParseSpecificResponse(JObject body)
        {
            var rows = this.GetRows(body);
            // A new list replaces any earlier one, so parsing a second body does not append to the
            // old entries. A body with no rows leaves an empty list rather than null.
            HealthEvents = new List<IHealthEntry>();

            foreach (var row in rows)
            {
                // Columns are read by fixed position 0 to 12. Each row must therefore hold at
                // least 13 items, in exactly this order, for the values to land in the right
                // properties.
                var obj = new HealthEntry()
                {
                    HealthEventId = row[0].ToSafeValue<string>(),
                    EventSourceTypeId = row[1].ToSafeValue<string>(),
                    SourceEntityGuid = row[2].ToSafeValue<Guid>(),
                    EventDescription = row[3].ToSafeValue<string>(),
                    MachineName = row[4].ToSafeValue<string>(),
                    Timestamp = row[5].ToSafeValue<DateTime>(),
                    SeverityId = row[6].ToSafeValue<string>(),
                    ErrorNumber = row[7].ToSafeValue<int>(),
                    Occurrence = row[8].ToSafeValue<long>(),
                    IsActive = row[9].ToSafeValue<bool>(),
                    TimeZone = row[10].ToSafeValue<string>(),
                    ObserverEntity = row[11].ToSafeValue<Guid>(),
                    ObservedResource = row[12].ToSafeValue<Guid>()
                };

                HealthEvents.Add(obj);
            }
        }

        /// <summary>
        /// Holds one parsed row of the health report as plain settable properties, which
        /// ParseSpecificResponse fills in.
        /// </summary>
        public class HealthEntry : ReportInstanceResult, IHealthEntry
        {
            public string HealthEventId { get; set; }
            public string EventSourceTypeId { get; set; }
            public Guid SourceEntityGuid { get; set; }
            public string EventDescription { get; set; }
            public string MachineName { get; set; }
            public DateTime Timestamp { get; set; }
            public string SeverityId { get; set; }
            public int ErrorNumber { get; set; }
            public long Occurrence { get; set; }
            public bool IsActive { get; set; }
            public string TimeZone { get; set; }
            public Guid ObserverEntity { get; set; }
            public Guid ObservedResource { get; set; }
        }
    }
}
