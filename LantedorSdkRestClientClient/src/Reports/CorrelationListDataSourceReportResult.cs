/*
 * Parses the data-source list reply into SourceResult rows, one per row returned by GetRows. It
 * reads twelve cells by fixed position and converts each with ToSafeValue to the property's type.
 * GetResults then exposes the parsed list through the shared IReportInstanceResult interface, for
 * code that handles every report alike.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using Newtonsoft.Json.Linq;
using System;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CorrelationListDataSourceReportResult : ReportResult, ICorrelationListDataSourceReportResult
    {
        public List<ISourceResult> SourceResults
        {
            get;
            private set;
        }
        public CorrelationListDataSourceReportResult()
        {
        }
        public CorrelationListDataSourceReportResult(JObject obj) : base(obj)
        {
        }
        /// <summary>
        /// Valid only after ParseSpecificResponse has assigned SourceResults; before that, Cast
        /// throws ArgumentNullException on the null list.
        /// </summary>
        public override IList<IReportInstanceResult> GetResults()
        {
            return SourceResults.Cast<IReportInstanceResult>().ToList();
        }
        /// <summary>
        /// Cell order is fixed: 0 DataType, 1 SourceRole, 2 DataTypeName, 3 to 5 the flags
        /// IsDynamic, IsEventDriven and SupportsCorrelation, 6 SupportedSearchParameters, 7
        /// Descriptor, 8 SupportedExtendedFields, 9 StateManagement, 10 GeofenceMapId, 11 Version.
        /// A row shorter than twelve cells throws at the list indexer, and the whole list is
        /// rebuilt on each parse.
        /// </summary>
        protected override void ParseSpecificResponse(JObject body)
        {
            List<List<JToken>> response = GetRows(body);
            SourceResults = new List<ISourceResult>();
            foreach (List<JToken> tokens in response)
            {
                SourceResult res = new SourceResult();
                res.DataType = tokens[0].ToSafeValue<Guid>();
                res.SourceRole = tokens[1].ToSafeValue<Guid>();
                res.DataTypeName = tokens[2].ToSafeValue<string>();
                res.IsDynamic = tokens[3].ToSafeValue<bool>();
                res.IsEventDriven = tokens[4].ToSafeValue<bool>();
                res.SupportsCorrelation = tokens[5].ToSafeValue<bool>();
                // Search parameters, extended fields and state management each arrive as a single
                // string and are kept unparsed here.
                res.SupportedSearchParameters = tokens[6].ToSafeValue<string>();
                res.Descriptor = tokens[7].ToSafeValue<string>();
                res.SupportedExtendedFields = tokens[8].ToSafeValue<string>();
                res.StateManagement = tokens[9].ToSafeValue<string>();
                res.GeofenceMapId = tokens[10].ToSafeValue<Guid>();
                res.Version = tokens[11].ToSafeValue<int>();
                SourceResults.Add(res);
            }
        }

        /// <summary>
        /// Plain data holder for one data-source row. Values are set only by the parser above,
        /// though the setters are public.
        /// </summary>
        public class SourceResult : ReportInstanceResult, ISourceResult
        {
            public Guid DataType
            {
                get;
                set;
            }
            public Guid SourceRole
            {
                get;
                set;
            }
            public string DataTypeName
            {
                get;
                set;
            }
            public bool IsDynamic
            {
                get;
                set;
            }
            public bool IsEventDriven
            {
                get;
                set;
            }
            public bool SupportsCorrelation
            {
                get;
                set;
            }
            public string SupportedSearchParameters
            {
                get;
                set;
            }
            public string Descriptor
            {
                get;
                set;
            }
            public string SupportedExtendedFields
            {
                get;
                set;
            }
            public string StateManagement
            {
                get;
                set;
            }
            public Guid GeofenceMapId
            {
                get;
                set;
            }
            public int Version
            {
                get;
                set;
            }
        }
    }
}
