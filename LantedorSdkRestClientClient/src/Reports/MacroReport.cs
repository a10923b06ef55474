/*
 * Queries the macros endpoint using only the shared base filters; streaming is turned off, so
 * enabling it on this report throws NotSupportedException.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class MacroReport : BaseReport, IMacroReport
    {
        public MacroReport()
            : base("v2/reports/Macros")
        {
            this.SupportStreamedResponse = false;
        }

        public async Task<IMacroReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            MacroReportResult result = await client.QueryAsync<MacroReportResult>(this, token);
            return result;
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            // Adds no parameters of its own, so the query is exactly what BaseReport builds.
            base.BuildQuery(ref query);
        }
    }
}
