/*
 * Builds a health-event query with optional filters: critical events, event source types, event
 * names, machine name and its search mode, severities, source entities and an insertion-time
 * window. It returns a HealthReportResult.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class HealthEventReport : BaseReport, IHealthEventReport
    {
        public bool? CriticalEvents { get; set; }
        public List<string> EventSourceTypes { get; protected set; } = new List<string>();
        public List<string> HealthEvents { get; protected set; } = new List<string>();
        /// <summary>
        /// Both bounds are nullable and start unset. Each is passed to the query helper on its own,
        /// so one can be set without the other.
        /// </summary>
        public DateTime? InsertionTimeEnd { get; set; }
        public DateTime? InsertionTimeStart { get; set; }
        public string MachineName { get; set; }
        /// <summary>
        /// Plain string, passed through as set; nothing here checks it against known modes.
        /// </summary>
        public string MachineNameSearchMode { get; set; }
        public List<string> Severities { get; protected set; } = new List<string>();
        public List<Guid> Sources { get; protected set; } = new List<Guid>();
        public HealthEventReport() : base("v2/reports/HealthEvents")
        {
            // Streamed replies are turned off for this report, as for geocoding.
            SupportStreamedResponse = false;
        }
        public async Task<IHealthReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ))
        {
            HealthReportResult result = await client.QueryAsync<HealthReportResult>(this, token);
            return result;
        }
        /// <summary>
        /// Parameters are appended after the base ones in a fixed order, with the two insertion
        /// times last. List filters left empty are still handed to the helper.
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildNullableElem<bool>(ref query, nameof(CriticalEvents), CriticalEvents);
            QueryHelper.BuildElemList<string>(ref query, nameof(EventSourceTypes), EventSourceTypes);
            QueryHelper.BuildElemList<string>(ref query, nameof(HealthEvents), HealthEvents);
            QueryHelper.BuildElem(ref query, nameof(MachineName), MachineName);
            QueryHelper.BuildElem(ref query, nameof(MachineNameSearchMode), MachineNameSearchMode);
            QueryHelper.BuildElemList<string>(ref query, nameof(Severities), Severities);
            QueryHelper.BuildElemList<Guid>(ref query, nameof(Sources), Sources);
            QueryHelper.BuildNullableElem<DateTime>(ref query, nameof(InsertionTimeStart), InsertionTimeStart);
            QueryHelper.BuildNullableElem<DateTime>(ref query, nameof(InsertionTimeEnd), InsertionTimeEnd);
        }
    }
}
