/*
 * Holds the status fields every report reply shares, plus the helpers subclasses use to read its
 * table. Load fills the common fields and the entity lookup, then calls ParseSpecificResponse
 * last, so a subclass parses rows with the header already set. GetRows and GetColumn turn the
 * Results array into positional rows and a name-to-index map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;


namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class ReportResult : IReportResult
    {
        public bool Successful { get; set; }
        public string ErrorSeverity { get; set; }
        public string Error { get; set; }
        public string ErrorMessage { get; set; }

        public Guid Source { get; set; }
        public bool LastResult { get; set; }

        private readonly Dictionary<Guid, string> _entityLookup = new Dictionary<Guid, string>();
        public Dictionary<Guid, string> EntityLookup => _entityLookup;


        public ReportResult()
        {
        }

        /// <summary>
        /// Runs Load, and with it a subclass's ParseSpecificResponse, before the subclass
        /// constructor body executes.
        /// </summary>
        public ReportResult(JObject body)
        {
            Load(body);
        }

        internal void Load(JObject body)
        {
            Successful = body.SelectBoolToken("Successful").Value;
            ErrorSeverity = body.SelectStringToken("ErrorSeverity");
            Error = body.SelectStringToken("Error");
            ErrorMessage = body.SelectStringToken("ErrorMessage");
            Guid? source = body.SelectGuidToken("Source");
            if (source.HasValue)
            {
                // Without a Source in the reply the property keeps Guid.Empty.
                Source = source.Value;
            }

            LastResult = body.SelectBoolToken("LastResult").Value;

            // entity lookup
            var entityLookupToken = body.SelectJObjectToken("EntityLookup");
            // Each key must parse as a Guid or FormatException is thrown. The dictionary is never
            // cleared, so loading the same instance twice with a shared key throws on Add.
            if (entityLookupToken != null)
            {
                foreach (KeyValuePair<string, JToken> pair in entityLookupToken)
                {
                    Guid key = new Guid(pair.Key);
                    _entityLookup.Add(key, pair.Value.ToString());
                }
            }

            ParseSpecificResponse(body);
        }

        protected Dictionary<string, ColumnInfo> GetColumn(JArray columns)
        {
            // Positions follow array order: columns named A then B map A to 0 and B to 1. A
            // repeated name makes Add throw.
            Dictionary<string, ColumnInfo> dic = new Dictionary<string, ColumnInfo>();
            int index = 0;
            foreach (JToken token in columns)
            {
                string name = token.SelectStringToken("Name");
                string type = token.SelectStringToken("Type");
                ColumnInfo columnIno = new ColumnInfo(index, name, type);
                dic.Add(name, columnIno);
                index++;
            }

            return dic;
        }

        protected List<List<JToken>> GetRows(JObject body)
        {
            // Rows of all Results blocks are concatenated, so blocks of 2 and 3 rows yield a 5-row
            // table, each row being its cells in order. Without a Results array the table is
            // empty.
            List<List<JToken>> table = new List<List<JToken>>();
            JArray results = body.SelectJArrayToken("Results");
            if (results != null)
            {
                foreach (JToken elem in results)
                {
                    JArray rows = elem.SelectJArrayToken("Rows");
                    foreach (JToken tok in rows)
                    {
                        List<JToken> itemRoW = tok.ToList();
                        table.Add(itemRoW);
                    }
                }
            }

            return table;
        }


        protected virtual void ParseSpecificResponse(JObject body)
        {
        }

        public virtual IList<IReportInstanceResult> GetResults()
        {
            // Default for result types that parse no rows: a fresh empty list.
            List<IReportInstanceResult> result = new List<IReportInstanceResult>();
            return result;
        }
    }
}
