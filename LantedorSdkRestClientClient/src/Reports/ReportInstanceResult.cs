/*
 * Base for single report rows; ToJson serializes the row's public properties with Json.NET and
 * loads that JSON text into a new FieldObject.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

using Newtonsoft.Json;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class ReportInstanceResult : IReportInstanceResult
    {
        public IFieldObject ToJson()
        {
            var json = JsonConvert.SerializeObject(this);
            FieldObject t = new FieldObject();
            t.LoadFields(json);
            return t;
        }
    }
}
