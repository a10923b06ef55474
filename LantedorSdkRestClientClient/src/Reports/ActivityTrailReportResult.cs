using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Typed result of an activity trail report: each row becomes one ActivityTrail, read by column
    /// position.
    /// </summary>
    public class ActivityTrailReportResult : ReportResult, IActivityTrailReportResult
    {
        /// <summary>
        /// The ActivityTrails returned
        /// </summary>
        public List<IActivityTrail> ActivityTrails { get; private set; }

        /// <summary>
        /// Constructor without parameter
        /// Used for the deserialization
        /// </summary>
        public ActivityTrailReportResult() { }

        /// <summary>
        /// Constructor with a JObject as a parameter
        /// Used to parse a response
        /// A parameter cannot be added to the previus constructor
        /// because it would override the behavior of the deserialization
        /// </summary>
        /// <param name="obj">JObject</param>
        public ActivityTrailReportResult(JObject obj) : base(obj) { }

        /// <summary>
        /// Returns the match results from the report
        /// </summary>
        /// <returns>List of results</returns>
        public override IList<IReportInstanceResult> GetResults()
        {
            // ActivityTrails is null until parsing has run, so this throws on an unparsed
            // instance.
            return ActivityTrails.Cast<IReportInstanceResult>().ToList();
        }

        /// <summary>
        /// This method does the parsing operation that is specific
        /// to the report type.
        /// Each report type has a different structure for the return values
        /// </summary>
        /// <param name="body">Body to parse</param>
        protected override void ParseSpecificResponse(JObject body)
        {
            // All 21 columns are read by fixed index from 0 to 20; the gateway must return them in
            // this order, and a row with fewer cells fails on the first missing index.
            var results = GetRows(body);
            // A new list per parse so earlier trails are dropped, not merged.
            ActivityTrails = new List<IActivityTrail>();
            foreach (var item in results)
            {
                ActivityTrail activityTrail = new ActivityTrail();
                activityTrail.ActivityId = item[0].ToSafeValue<int>();
                activityTrail.InitiatorEntityName = item[1].ToSafeValue<string>();
                activityTrail.InitiatorEntityId = item[2].ToSafeValue<Guid>();
                activityTrail.InitiatorEntityType = item[3].ToSafeValue<string>();
                activityTrail.InitiatorEntityVersion = item[4].ToSafeValue<string>();
                // The activity is read as a GUID, not a name.
                activityTrail.Activity = item[5].ToSafeValue<Guid>();
                activityTrail.Description = item[6].ToSafeValue<string>();
                activityTrail.ImpactedEntityName = item[7].ToSafeValue<string>();
                activityTrail.ImpactedEntityId = item[8].ToSafeValue<Guid>();
                activityTrail.ImpactedEntityType = item[9].ToSafeValue<string>();
                activityTrail.ImpactedEntityVersion = item[10].ToSafeValue<string>();
                activityTrail.Machine = item[11].ToSafeValue<string>();
                activityTrail.ApplicationType = item[12].ToSafeValue<string>();
                activityTrail.ApplicationVersion = item[13].ToSafeValue<string>();
                activityTrail.TimestampUtc = item[14].ToSafeValue<DateTime>();
                // Columns 15 to 18 repeat the impacted entity fields for the secondary entity, in
                // the same name, id, type, version order as columns 7 to 10.
                activityTrail.ImpactedEntityName2 = item[15].ToSafeValue<string>();
                activityTrail.ImpactedEntityId2 = item[16].ToSafeValue<Guid>();
                activityTrail.ImpactedEntityType2 = item[17].ToSafeValue<string>();
                activityTrail.ImpactedEntityVersion2 = item[18].ToSafeValue<string>();
                // The original initiator can differ from the initiator in columns 1 and 2; an
                // empty cell gives Guid.Empty and a null name.
                activityTrail.OriginalInitiatorEntityId = item[19].ToSafeValue<Guid>();
                activityTrail.OriginalInitiatorEntityName = item[20].ToSafeValue<string>();
                ActivityTrails.Add(activityTrail);
            }
        }

        /// <summary>
        /// Class for storing Activity Trail report instance results
        /// </summary>
        public class ActivityTrail : ReportInstanceResult, IActivityTrail
        {
            /// <summary>
            /// Property order follows the row column order used in ParseSpecificResponse, from
            /// ActivityId at index 0 to OriginalInitiatorEntityName at index 20.
            /// </summary>
            public int ActivityId { get; set; }
            public string InitiatorEntityName { get; set; }
            public Guid InitiatorEntityId { get; set; }
            public string InitiatorEntityType { get; set; }
            public string InitiatorEntityVersion { get; set; }
            public Guid Activity { get; set; }
            public string Description { get; set; }
            public string ImpactedEntityName { get; set; }
            public Guid ImpactedEntityId { get; set; }
            public string ImpactedEntityType { get; set; }
            public string ImpactedEntityVersion { get; set; }
            public string Machine { get; set; }
            public string ApplicationType { get; set; }
            public string ApplicationVersion { get; set; }
            public DateTime TimestampUtc { get; set; }
            public string ImpactedEntityName2 { get; set; }
            public Guid ImpactedEntityId2 { get; set; }
            public string ImpactedEntityType2 { get; set; }
            public string ImpactedEntityVersion2 { get; set; }
            public Guid OriginalInitiatorEntityId { get; set; }
            public string OriginalInitiatorEntityName { get; set; }
        }
    }
}
