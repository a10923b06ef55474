using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Result of the incident report.
    /// </summary>
    public class IncidentReportResult : ReportResult, IIncidentReportResult
    {
        /// <summary>
        /// Incidents found by the query.
        /// </summary>
        public List<IIncident> Incidents { get; private set; }

        /// <summary>
        /// Instantiate the incident result.
        /// </summary>
        public IncidentReportResult() { }

        /// <summary>
        /// Instantiate the incident result.
        /// </summary>
        /// <param name="obj">The json response.</param>
        public IncidentReportResult(JObject obj) : base(obj) { }

        /// <summary>
        /// Casts the results to a list of reports instance results.
        /// </summary>
        /// <returns></returns>
        public override IList<IReportInstanceResult> GetResults() => Incidents.Cast<IReportInstanceResult>().ToList();

        /// <summary>
        /// Specific implementation to deserialize incidents report results.
        /// </summary>
        /// <param name="body">Json body.</param>
        protected override void ParseSpecificResponse(JObject body)
        {
            // Columns are read by position; the indexes below must match the column order of the
            // incident rows or values land in the wrong properties.
            var rows = this.GetRows(body);
            // Recreated on each parse, so a response without rows yields an empty list instead of
            // null.
            Incidents = new List<IIncident>();

            foreach (var row in rows)
            {
                // ToSafeValue converts each cell to the property type. AlarmInstance is a plain
                // int here, while it is nullable on the request, so a result cannot tell an unset
                // value apart from the converted one.
                var obj = new Incident()
                {
                    Guid = row[0].ToSafeValue<Guid>(),
                    IncidentTemplate = row[1].ToSafeValue<Guid>(),
                    Data = row[2].ToSafeValue<string>(),
                    Note = row[3].ToSafeValue<string>(),
                    CreatedBy = row[4].ToSafeValue<Guid>(),
                    ModifiedBy = row[5].ToSafeValue<Guid>(),
                    GuidReference = row[6].ToSafeValue<string>(),
                    CreationTimestamp = row[7].ToSafeValue<DateTime>(),
                    ModificationTimestamp = row[8].ToSafeValue<DateTime>(),
                    AlarmInstance = row[9].ToSafeValue<int>(),
                    EventType = row[10].ToSafeValue<string>(),
                    IncidentTimestamp = row[11].ToSafeValue<DateTime>(),
                    Category = row[12].ToSafeValue<string>(),
                    AttachedData = row[13].ToSafeValue<string>(),
                    Title = row[14].ToSafeValue<string>(),
                    Latitude = row[15].ToSafeValue<double>(),
                    Longitude = row[16].ToSafeValue<double>()
                };

                // Incidents keep the order in which rows were returned.
                Incidents.Add(obj);
            }
        }

        /// <summary>
        /// Specific class for an incident result.
        /// </summary>
        public class Incident : ReportInstanceResult, IIncident
        {
            /// <summary>
            /// Incident guid.
            /// </summary>
            public Guid Guid { get; set; }

            /// <summary>
            /// Incident template.
            /// </summary>
            public Guid IncidentTemplate { get; set; }

            /// <summary>
            /// Incident data.
            /// </summary>
            public string Data { get; set; }

            /// <summary>
            /// Incident note.
            /// </summary>
            public string Note { get; set; }

            /// <summary>
            /// Guid of the user who created the instance.
            /// </summary>
            public Guid CreatedBy { get; set; }

            /// <summary>
            /// Guid of the modified user.
            /// </summary>
            public Guid ModifiedBy { get; set; }

            /// <summary>
            /// Incident's GuidReference.
            /// </summary>
            public string GuidReference { get; set; }

            /// <summary>
            /// Creation timestamp.
            /// </summary>
            public DateTime CreationTimestamp { get; set; }

            /// <summary>
            /// Modification timestamp.
            /// </summary>
            public DateTime ModificationTimestamp { get; set; }

            /// <summary>
            /// Special Alarm identifier. 
            /// </summary>
            public int AlarmInstance { get; set; }

            /// <summary>
            /// Event type.
            /// </summary>
            public string EventType { get; set; }

            /// <summary>
            /// Incident timestamp.
            /// </summary>
            public DateTime IncidentTimestamp { get; set; }

            /// <summary>
            /// Incident category.
            /// </summary>
            public string Category { get; set; }

            /// <summary>
            /// Incident attached data.
            /// </summary>
            public string AttachedData { get; set; }

            /// <summary>
            /// Incident title.
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// Incident latitude.
            /// </summary>
            public double Latitude { get; set; }

            /// <summary>
            /// Incident longitude.
            /// </summary>
            public double Longitude { get; set; }
        }
    }
}
