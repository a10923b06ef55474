/*
 * Reads an incident's event history from a per-incident REST endpoint, relying on the base class
 * for the request, paging and error handling. One GetEvents overload gathers every state-change
 * event through FetchAll. The other reads a single page of the supported event types and asks for
 * one extra event to learn whether more remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    /// <summary>
    /// Reads an incident's event history. The endpoint is a format string that takes the incident
    /// id.
    /// </summary>
    internal class IncidentEventsService : ApiServiceBase, IIncidentEventsService
    {
        /// <summary>
        /// Only these event types are requested for the history list.
        /// </summary>
        private readonly List<IncidentEventType> _supportedEventTypes = new List<IncidentEventType>()
        {
            IncidentEventType.Created,
            IncidentEventType.StateChanged,
            IncidentEventType.PriorityChanged,
            IncidentEventType.OwnershipChanged,
            IncidentEventType.CommentAdded,
            IncidentEventType.CommentChanged,
            IncidentEventType.CommentDeleted,
            IncidentEventType.RecipientsAltered,
            IncidentEventType.NoteAdded,
            IncidentEventType.DescriptionChanged,
            IncidentEventType.ProcedureStepAnswered,
        };

        public IncidentEventsService(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IToastMessageService toastMessageService) : base(workspaceSecurityCenterClient, toastMessageService)
        {
        }

        protected override string Endpoint => "v2/Incidents/{0}/Events";

        /// <summary>
        /// Only StateChanged is fetched. Any other type gives an empty list without sending a
        /// request.
        /// </summary>
        public async Task<IEnumerable<IncidentEvent>> GetEvents(Guid incidentId, IncidentEventType type)
        {
            switch (type)
            {
                case IncidentEventType.StateChanged:
                    // The endpoint is formatted with the incident id first, and the query already
                    // holds '?', which RequestOffset needs when FetchAll appends "&offset=".
                    return (await FetchAll<StateChangedEvent>($"{string.Format(Endpoint, incidentId)}?limit={Limit}&eventTypes={(int)type}")).Cast<IncidentEvent>();
                default:
                    return new List<IncidentEvent>();
            }
        }

        /// <summary>
        /// Returns whether the history is complete, plus at most min(limit, Limit) events; a failed
        /// request or empty body gives (false, empty list).
        /// </summary>
        public async Task<(bool, IList<IncidentEvent>)> GetEvents(Guid incidentId, int offset, int limit)
        {
            var events = new List<IncidentEvent>();

            // A page never exceeds the base Limit: with limit 200 and Limit 99, at most 99 events
            // are kept.
            var toDownload = Math.Min(limit, Limit);

            var typesStr = "&eventTypes=" + string.Join(",", _supportedEventTypes.Cast<int>());
            var response = await BuildAndExecuteRequest("GET", $"{string.Format(Endpoint, incidentId)}?limit={toDownload + 1}&offset={offset}{typesStr}");
            if (response == null || response.Body == null)
                return (false, new List<IncidentEvent>());
            var token = JToken.Parse(response.Body);
            var results = (JArray)token["Results"];
            foreach (var incidentEventJtoken in results)
            {
                // The converter picks the concrete event type. Events it cannot map come back null
                // and are skipped.
                var incidentEvent = JsonConvert.DeserializeObject<IncidentEvent>(incidentEventJtoken.ToString(), new IncidentEventConverter());
                if (incidentEvent != null) events.Add(incidentEvent);
            }

            // Uses the raw result count, so events the converter skipped still count toward
            // detecting that another page exists.
            var done = results.Count <= toDownload;

            return (done, events.Take(toDownload).ToList());
        }
    }
}
