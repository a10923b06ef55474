/*
 * Holds the filters every report type shares and turns them into a query string. Derived reports
 * pass their endpoint path to the constructor and set SupportStreamedResponse in their own
 * constructor. They extend BuildQuery by calling the base first, so the path and the '?' lead the
 * string. Partial results reach callers through the StreamedResultReceived event, which
 * FireSubResult raises.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public abstract class BaseReport : IBaseReport
    {
        private readonly string m_baseQuery;
        private bool m_enableStreamedResponse = false;

        /// <summary>
        /// Wraps the partial result in event args and raises StreamedResultReceived; with no
        /// subscribers the null-conditional call does nothing.
        /// </summary>
        internal void FireSubResult(ReportResult result)
        {
            StreamedResultReceived?.Invoke(this, new StreamedResultReceivedArgs(result));
        }

        public event EventHandler<StreamedResultReceivedArgs> StreamedResultReceived;

        public bool? EntityLookup { get; set; }

        public int? MaxResultsCount { get; set; }

        public List<Guid> ExcludedExpansionEntities { get; protected set; } = new List<Guid>();

        public string SortOrder { get; set; }

        public string SourceTimeZoneId { get; set; }

        public DateTime? TimeEnd { get; set; }

        public int? Timeout { get; set; }

        public DateTime? TimeStart { get; set; }

        public bool SupportStreamedResponse { get; protected set; }

        public bool EnableStreamedResponse
        {
            get => m_enableStreamedResponse;
            set
            {
                // Only turning streaming on is guarded: setting true on a report whose
                // SupportStreamedResponse is false throws, while setting false always succeeds.
                if (SupportStreamedResponse == false && value == true)
                    throw new NotSupportedException();

                m_enableStreamedResponse = value;
            }
        }

        public string BaseQuery => m_baseQuery;

        protected BaseReport(string baseQuery)
        {
            m_baseQuery = baseQuery;
        }

        internal virtual void BuildQuery(ref StringBuilder query)
        {
            // For MacroReport this starts the string as "v2/reports/Macros?", and each parameter
            // helper below appends after it in this fixed order.
            query.Append($"{m_baseQuery}?");

            // Keys are taken from nameof, so renaming one of these properties changes the key sent
            // to the server.
            QueryHelper.BuildNullableElem(ref query, nameof(MaxResultsCount), MaxResultsCount);
            QueryHelper.BuildNullableElem(ref query, nameof(TimeStart), TimeStart);
            QueryHelper.BuildNullableElem(ref query, nameof(TimeEnd), TimeEnd);
            QueryHelper.BuildNullableElem(ref query, nameof(EntityLookup), EntityLookup);
            QueryHelper.BuildElem(ref query, nameof(SortOrder), SortOrder);
            QueryHelper.BuildElemList(ref query, nameof(ExcludedExpansionEntities), ExcludedExpansionEntities);
            QueryHelper.BuildNullableElem(ref query, nameof(Timeout), Timeout);
            QueryHelper.BuildElem(ref query, nameof(SourceTimeZoneId), SourceTimeZoneId);
        }
    }
}
