using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Report that provides Incidents.
    /// </summary>
    public class IncidentReport : BaseReport, IIncidentReport
    {
        /// <summary>
        /// Special alarm identifier.
        /// </summary>
        public int? AlarmInstance { get; set; }

        /// <summary>
        /// Categories to filter by.
        /// </summary>
        public List<string> Categories { get; protected set; } = new List<string>();

        /// <summary>
        /// Upper bound for Incident creation time.
        /// </summary>
        public DateTime? CreationTimeEnd { get; set; }

        /// <summary>
        /// Lower bound for Incident creation time.
        /// </summary>
        public DateTime? CreationTimeStart { get; set; }

        /// <summary>
        /// Event types to filter by.
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// GUIDs to filter by.
        /// </summary>
        public List<Guid> Guids { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Upper bound for Incident time.
        /// </summary>
        public DateTime? IncidentTimeEnd { get; set; }

        /// <summary>
        /// Lower bound for Incident time.
        /// </summary>
        public DateTime? IncidentTimeStart { get; set; }

        /// <summary>
        /// Upper bound for Incident modification time.
        /// </summary>
        public DateTime? ModificationTimeEnd { get; set; }

        /// <summary>
        /// Lower bound for Incident modification time.
        /// </summary>
        public DateTime? ModificationTimeStart { get; set; }

        /// <summary>
        /// Search string in notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// GUIDs of reference to filter by.
        /// </summary>
        public List<Guid> ReferenceGuids { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Search string in title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Max number of Incident to query.
        /// </summary>
        public int? TopResult { get; set; }

        /// <summary>
        /// Specifies how to interpret the entry in Notes according to the options used in the lookup.
        /// Possible values are: ‘MatchAny’, ’MatchWholePhrase’, ’MatchWholeWord’, ’Regex’
        /// </summary>
        public string NotesSearchMode { get; set; }

        /// <summary>
        /// Creates an instance of an incident report.
        /// </summary>
        public IncidentReport() : base("v2/reports/Incidents")
        {
            // Incident results are always read as a whole response rather than streamed.
            SupportStreamedResponse = false;
        }

        /// <summary>
        /// Executes the request.
        /// </summary>
        /// <returns>Result of the incident report.</returns>
        public async Task<IIncidentReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            // Typed as IncidentReportResult so the client parses rows into Incident records;
            // callers see only the interface.
            return await client.QueryAsync<IncidentReportResult>(this, token);
        }

        /// <summary>
        /// Appends this report's filters after the common ones added by the base class.
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);

            // List filters go through BuildElemList, nullable values through BuildNullableElem and
            // strings through BuildElem, so an unset nullable adds nothing and does not send a
            // default such as zero or false.
            QueryHelper.BuildElemList(ref query, "Guids", Guids);

            QueryHelper.BuildNullableElem(ref query, "TopResult", TopResult);
            
            QueryHelper.BuildElemList(ref query, "ReferenceGuids", ReferenceGuids);

            // Each time range is sent as two separate bounds, so either end may be given alone to
            // leave that side open.
            QueryHelper.BuildNullableElem(ref query, "CreationTimeStart", CreationTimeStart);

            QueryHelper.BuildNullableElem(ref query, "CreationTimeEnd", CreationTimeEnd);

            QueryHelper.BuildNullableElem(ref query, "ModificationTimeStart", ModificationTimeStart);

            QueryHelper.BuildNullableElem(ref query, "ModificationTimeEnd", ModificationTimeEnd);

            QueryHelper.BuildNullableElem(ref query, "IncidentTimeStart", IncidentTimeStart);

            QueryHelper.BuildNullableElem(ref query, "IncidentTimeEnd", IncidentTimeEnd);

            QueryHelper.BuildNullableElem(ref query, "AlarmInstance", AlarmInstance);

            QueryHelper.BuildElem(ref query, "EventType", EventType);
            
            QueryHelper.BuildElem(ref query, "Notes", Notes);

            // NotesSearchMode only affects how Notes is matched, so it is sent beside Notes.
            QueryHelper.BuildElem(ref query, "NotesSearchMode", NotesSearchMode);
            
            QueryHelper.BuildElem(ref query, "Title", Title);

            QueryHelper.BuildElemList(ref query, "Categories", Categories);
        }
    }
}
