/*
 * Holds a custom report reply as raw JSON rows rather than typed objects, plus a column dictionary
 * that FindColumn searches by name.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client;
using Newtonsoft.Json.Linq;
using System.Linq;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class CustomReportResult : ReportResult, ICustomReportResult
    {
        public List<JObject> Results
        {
            get;
            private set;
        }
        public Dictionary<string, IColumnInfo> Columns
        {
            get;
            private set;
        }
        public CustomReportResult()
        {
            this.Columns = new Dictionary<string, IColumnInfo>();
        }
        public CustomReportResult(JObject obj) : base(obj)
        {
            this.Columns = new Dictionary<string, IColumnInfo>();
        }
        /// <summary>
        /// Returns the column's Index, or -1 when the name is absent; a null name makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        public int FindColumn(string columnName)
        {
            this.Columns.TryGetValue(columnName, out var value);
            return value?.Index ?? -1;
        }
        /// <summary>
        /// Each entry under "Results" is an object whose first property holds an array of rows, and
        /// all those rows are flattened into one list. For example, {"Results":[{"T":[{..},{..}]}]}
        /// yields two rows. Results is reset first, so a reply without the array leaves it empty,
        /// not null.
        /// </summary>
        protected override void ParseSpecificResponse(JObject body)
        {
            this.Results = new List<JObject>();
            var results = body.SelectJArrayToken("Results");
            if (results == null)
            {
                return;
            }

            foreach (var item in results.Children())
            {
                var firstChild = item.Children<JProperty>();
                var firstChildName = firstChild.First().Name;
                var itemValue = item.SelectJArrayToken(firstChildName);

                foreach (var resultRow in itemValue)
                {
                    JObject row = resultRow.Value<JObject>();
                    Results.Add(row);
                }
            }
        }
    }
}
