/*
 * Turns a correlation extended-field reply into typed rows. ParseSpecificResponse reads each row
 * from GetRows by position into a FieldResult, and GetResults exposes the same list through the
 * common IReportInstanceResult interface.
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
    public class CorrelationExtendedFieldReportResult : ReportResult, ICorrelationExtendedFieldReportResult
    {
        public List<IFieldResult> FieldResults
        {
            get;
            private set;
        }
        public CorrelationExtendedFieldReportResult()
        {
        }
        public CorrelationExtendedFieldReportResult(JObject obj) : base(obj)
        {
        }
        /// <summary>
        /// FieldResults is assigned only in ParseSpecificResponse, so this must run after parsing;
        /// before that, Cast receives null and throws ArgumentNullException.
        /// </summary>
        public override IList<IReportInstanceResult> GetResults()
        {
            return FieldResults.Cast<IReportInstanceResult>().ToList();
        }
        /// <summary>
        /// Cells are read by position, not by name: 0 OriginalId, 1 SourceRole, 2 DataType, 3 Key,
        /// 4 Content. A row with fewer than five cells makes the list indexer throw
        /// ArgumentOutOfRangeException, and each parse replaces any earlier list.
        /// </summary>
        protected override void ParseSpecificResponse(JObject body)
        {
            List<List<JToken>> response = GetRows(body);
            FieldResults = new List<IFieldResult>();
            foreach (List<JToken> tokens in response)
            {
                FieldResult res = new FieldResult();
                res.OriginalId = tokens[0].ToSafeValue<string>();
                res.SourceRole = tokens[1].ToSafeValue<Guid>();
                res.DataType = tokens[2].ToSafeValue<Guid>();
                res.Key = tokens[3].ToSafeValue<string>();
                res.Content = tokens[4].ToSafeValue<string>();
                FieldResults.Add(res);
            }
        }

        public class FieldResult : ReportInstanceResult, IFieldResult
        {
            public string OriginalId
            {
                get;
                set;
            }
            public Guid SourceRole
            {
                get;
                set;
            }
            public Guid DataType
            {
                get;
                set;
            }
            public string Key
            {
                get;
                set;
            }
            public string Content
            {
                get;
                set;
            }
        }
    }
}
