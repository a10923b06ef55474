/*
 * Incident calls against v2/Incidents: one page of incidents filtered by state, one incident by
 * id, and two command posts. Each is built on BuildAndExecuteRequest and gives null or an empty
 * result when the call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json;
using static Lantedor.Mobile.Core.ApplicationExtensions;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    using System.Diagnostics.CodeAnalysis;
    using Lantedor.Mobile.Core.Services;

    internal class IncidentApiService : ApiServiceBase, IMCIncidentApiService, IDisposable
    {
        protected override string Endpoint => "v2/Incidents";

        public IncidentApiService(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService) : base(scClient, toastMessageService)
        {
        }

        /// <summary>
        /// Asks for one more item than it returns, to tell whether more exist. Example: limit 20
        /// with Limit 99 requests 21. If 21 come back, done is false and only 20 are returned. A
        /// limit above 99 is capped, so 200 requests 100. A failed call gives done true and an
        /// empty list.
        /// </summary>
        public async Task<(bool, IList<Incident>)> GetIncidents(IList<Guid> states, int limit, int offset = 0, bool silent = false)
        {
            var toDownload = Math.Min(limit, Limit);
            // State ids are sent as one comma-separated stateIds value.
            var stateStr = string.Join(",", states);
            var url = $"{Endpoint}?stateIds={stateStr}&offset={offset}&limit={toDownload + 1}&isRecipient=True";

            
            var response = await BuildAndExecuteRequest("GET", url);
            var incidentsResults = response?.Body != null ? DeserializeObject<ListResult<Incident>>(response.Body) : null;

            var incidents = new List<Incident>();

            if (incidentsResults != null)
                incidents = incidentsResults.Results.ToList();

            var done = incidents.Count <= toDownload;

            return (done, incidents.Take(toDownload).ToList());
        }

        public async Task<Incident> GetIncident(Guid id)
        {
            var url = $"{Endpoint}/{id}?isRecipient=True";

            // Silent, so a failed lookup returns null without a toast. A 460 reply still throws,
            // because this is a GET.
            var response = await BuildAndExecuteRequest("GET", url, silent: true);
            var incident = response?.Body != null ? DeserializeObject<Incident>(response.Body) : null;

            return incident;
        }

        public async Task<Incident> SendIncidentCommand(SpecificIncidentCommand command)
        {
            // Posts to the incident's own resource, while SendCommand posts to the collection.
            // Both parse the reply body as an Incident.
            var response = await BuildAndExecuteRequest("POST", $"{Endpoint}/{command.IncidentId}", JsonConvert.SerializeObject(command));

            return response?.Body != null ? DeserializeObject<Incident>(response.Body) : null;
        }

        public async Task<Incident> SendCommand(IMCCommandBase command)
        {
            var response = await BuildAndExecuteRequest("POST", Endpoint, JsonConvert.SerializeObject(command));

            return response?.Body != null ? DeserializeObject<Incident>(response.Body) : null;
        }
        public void Dispose()
        {
            // Nothing to dispose
        }
    }
}
