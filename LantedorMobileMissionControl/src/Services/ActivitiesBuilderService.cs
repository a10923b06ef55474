/*
 * Turns incident events into display items for an activity list, one item per event, with the
 * event type choosing the item subclass and the detail text it carries. The public Build walks the
 * events in order and awaits the private Build for each one in turn, dropping any that return
 * null. Names of instigators, owners and recipients, plus the state and priority lists, are read
 * through a shared cache keyed by Guid, with factories that fetch from the client or services on a
 * miss. Procedure answers instead query the incident and its procedure through the injected
 * services for each event.
 */
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Services
{
    public class ActivitiesBuilderService : IActivitiesBuilderService
    {
        /// <summary>
        /// Uniform padding applied to all four sides of list items; single-item views use
        /// _noPadding instead.
        /// </summary>
        private const int _itemPadding = 8;
        private const int _noPadding = 0;
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IIncidentStateService _statesService;
        private readonly ICache _cache;
        private readonly IIncidentPriorityService _prioritiesService;
        private readonly IIncidentProceduresService _incidentProceduresService;
        private readonly IMCIncidentApiService _incidentService;
        /// <summary>
        /// Fixed cache keys for the whole state and priority lists; they share the same cache as
        /// entity lookups, which are also keyed by Guid.
        /// </summary>
        private readonly Guid _statesCacheKey = new Guid("21e53846-0403-4a5a-a7f3-969d45119652");
        private readonly Guid _priorityCacheKey = new Guid("93163129-9d08-4f90-9c8e-bae5f2d6969d");
        /// <summary>
        /// Instigator id that the private Build checks for, so such events are labelled with the
        /// system configuration string rather than an entity name.
        /// </summary>
        private readonly Guid _systemUserId = new Guid("00000000-0000-0000-0000-000000000000");

        public ActivitiesBuilderService(
            IWorkspaceSecurityCenterClient client, IIncidentStateService stateService,
            ICache cache, IIncidentPriorityService incidentPriorityService,
            IIncidentProceduresService incidentProceduresService, IMCIncidentApiService incidentService)
        {
            _client = client;
            _statesService = stateService;
            _cache = cache;
            _prioritiesService = incidentPriorityService;
            _incidentProceduresService = incidentProceduresService;
            _incidentService = incidentService;
        }

        /// <summary>
        /// isSingleItem is passed to every item, where it sets both zero padding and the item's own
        /// flag. An empty input gives an empty list.
        /// </summary>
        public async Task<IEnumerable<ActivityItem>> Build(IEnumerable<IncidentEvent> incidentEvents, bool isSingleItem = false)
        {
            var activityItems = new List<ActivityItem>();

            foreach (var incidentEvent in incidentEvents)
            {
                // Awaited inside the loop, so lookups run one event at a time and the items keep
                // the order of the events.
                var activityItem = await Build(incidentEvent, isSingleItem);
                // Unhandled event types, and procedure answers whose incident or procedure can't
                // be found, come back null and are left out.
                if (activityItem is null) { continue; }
                activityItems.Add(activityItem);
            }
            return activityItems;
        }

        /// <summary>
        /// Resolves the instigator name first, since every item type carries it, then builds the
        /// item for the event's type; returns null for unhandled types or missing procedure data.
        /// </summary>
        private async Task<ActivityItem> Build(IncidentEvent incidentEvent, bool isSingleItem = false)
        {
            var instigator = await _cache.GetOrCreate(incidentEvent.InstigatorId, () => _client.GetEntityAsync<IEntity>(incidentEvent.InstigatorId));
            // The system id gives the system configuration string even when an entity was
            // returned; otherwise the entity name is used, or the unknown string when the lookup
            // gave null.
            var userName = incidentEvent.InstigatorId == _systemUserId ? ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_SYSTEMCONFIG") : (instigator != null ?instigator.Name : ResourcesProvider.GetString("STR_UNKNOWN"));
            // Example: isSingleItem false gives Thickness(8), which is 8 on each side; true gives
            // Thickness(0).
            var padding = new Thickness(isSingleItem ? _noPadding : _itemPadding);

            ActivityItem activityItem = null;

            switch (incidentEvent.Type)
            {
                case IncidentEventType.Created:
                    activityItem = new ActivityItem(ActivityType.IncidentCreated, incidentEvent.ProcessTimeUtc, userName, string.Empty, padding, isSingleItem);
                    break;
                // All three comment types go through HandleCommentEvent, which switches on Type
                // again to pick the concrete event class.
                case IncidentEventType.CommentAdded:
                    activityItem = HandleCommentEvent(incidentEvent, userName, padding, isSingleItem);
                    break;
                case IncidentEventType.CommentChanged:
                    activityItem = HandleCommentEvent(incidentEvent, userName, padding, isSingleItem);
                    break;
                case IncidentEventType.CommentDeleted:
                    activityItem = HandleCommentEvent(incidentEvent, userName, padding, isSingleItem);
                    break;
                case IncidentEventType.StateChanged:
                    // The full state list is cached under one fixed key and then searched by the
                    // event's StateId; an id that is not in the list leaves the detail text null.
                    var states = await _cache.GetOrCreate(_statesCacheKey, _statesService.GetStates);
                    var state = states.FirstOrDefault(s => s.Id == (incidentEvent as StateChangedEvent).StateId);
                    activityItem = new ActivityItem(ActivityType.StateChanged, incidentEvent.ProcessTimeUtc, userName, state?.Name, padding, isSingleItem);
                    break;
                case IncidentEventType.PriorityChanged:
                    // A null priority list or an unmatched id falls back to the unknown string
                    // rather than null.
                    var priorities = await _cache.GetOrCreate(_priorityCacheKey, _prioritiesService.GetPriorities);
                    var priority = priorities?.FirstOrDefault(p => p.Id == (incidentEvent as PriorityChangedEvent).PriorityId);
                    activityItem = new ActivityItem(ActivityType.PriorityChanged, incidentEvent.ProcessTimeUtc, userName, priority?.Name ?? ResourcesProvider.GetString("STR_UNKNOWN"), padding, isSingleItem);
                    break;
                case IncidentEventType.OwnershipChanged:
                    var ownershipChangedEvent = incidentEvent as OwnershipChangedEvent;
                    // An owner counts only when the event is an OwnershipChangedEvent and Owner
                    // has a value. Without an owner, the name is null, which the view shows as a
                    // release. With an owner that cannot be resolved, the name is "unknown".
                    var newOwnerName = ownershipChangedEvent?.Owner.HasValue == true
                        ? (await _cache.GetOrCreate(ownershipChangedEvent.Owner.Value, () => _client.GetEntityAsync<IEntity>(ownershipChangedEvent.Owner.Value)))?.Name ?? ResourcesProvider.GetString("STR_UNKNOWN")
                        : null;

                    // The detail is the new owner's name, or null when there is no owner, as set
                    // out above.
                    activityItem = new ActivityItem(ActivityType.OwnershipChanged, ownershipChangedEvent.ProcessTimeUtc, userName, newOwnerName, padding, isSingleItem);
                    break;
                case IncidentEventType.RecipientsAltered:
                    var recipientAlteredEvent = incidentEvent as RecipientAlteredEvent;
                    // Only added recipient ids are resolved; each name comes from the cache or the
                    // client, with the unknown string when no entity is found.
                    List<string> AddedRecipients = new List<string>();
                    foreach (var recipientId in recipientAlteredEvent.AddedRecipients)
                    {
                        var recipient = await _cache.GetOrCreate(recipientId, () => _client.GetEntityAsync<IEntity>(recipientId));
                        AddedRecipients.Add(recipient != null ? recipient.Name : ResourcesProvider.GetString("STR_UNKNOWN"));
                    }

                    // Names are joined with a bare comma, so two resolved recipients A and B give
                    // "A,B", and no added recipients give an empty string. The event's
                    // AlterationType is passed to the item as well.
                    activityItem = new RecipientAlteredActivityItem(ActivityType.ReceipientsAltered, incidentEvent.ProcessTimeUtc, userName, string.Join(",", AddedRecipients), ((RecipientAlteredEvent)incidentEvent).AlterationType, padding, isSingleItem);
                    break;
                case IncidentEventType.DescriptionChanged:
                    var descriptionChanged = incidentEvent as DescriptionChangedEvent;

                    // The new description text becomes the item's detail.
                    activityItem = new ActivityItem(ActivityType.DescriptionChanged, incidentEvent.ProcessTimeUtc, userName, descriptionChanged.Description, padding, isSingleItem);
                    break;
                case IncidentEventType.NoteAdded:
                    var noteAddedEvent = incidentEvent as NoteAddedEvent;

                    // Note items carry the display text together with the raw payload and its
                    // format, which are handed to the item unchanged.
                    activityItem = new NoteAddedActivityItem(ActivityType.NoteAdded, incidentEvent.ProcessTimeUtc, userName, noteAddedEvent.DisplayText, noteAddedEvent.Payload, noteAddedEvent.PayloadFormat, padding, isSingleItem);
                    break;
                case IncidentEventType.ProcedureStepAnswered:
                    var procedureStepAnsweredEvent = incidentEvent as ProcedureStepAnsweredEvent;
                    // The procedure is reached through the incident, which must have both a
                    // procedure id and a revision; if either is missing, or the incident itself
                    // is, the event yields no item.
                    var incident = await _incidentService.GetIncident(procedureStepAnsweredEvent.IncidentId);
                    if (incident is null || incident.ProcedureId.HasValue == false|| incident.ProcedureRevision.HasValue == false) { return null; }
                    var procedure = await _incidentProceduresService.Get(incident.ProcedureId.Value, incident.ProcedureRevision.Value);
                    if (procedure is null) { return null; }
                    // The answered step, the next step and the chosen option are matched by id;
                    // any that are missing, including when the procedure has no Steps, leave their
                    // name null instead of dropping the item.
                    var incidentStep = procedure.Steps?.FirstOrDefault(step => step.Id == procedureStepAnsweredEvent.StepId);
                    var nextIncidentStep = procedure.Steps?.FirstOrDefault(step => step.Id == procedureStepAnsweredEvent.NextStepId);
                    var option = incidentStep?.Options?.FirstOrDefault(option => option.Id == procedureStepAnsweredEvent.OptionId);
                    activityItem = new ProcedureStepAnsweredActivityItem(ActivityType.ProcedureStepAnswered, incidentEvent.ProcessTimeUtc, userName, procedureStepAnsweredEvent.ActionType, option?.Name, procedureStepAnsweredEvent.Comment, incidentStep?.Name, nextIncidentStep?.Name, padding, isSingleItem);
                    break;
                default:
                    break;
            }
            return activityItem;
        }

        /// <summary>
        /// Casts the event to the comment event class that matches its Type; deleted comments keep
        /// the comment id but carry empty text. Any other type returns null.
        /// </summary>
        private ActivityItem HandleCommentEvent(IncidentEvent ev, string userName, Thickness padding, bool isSingleItem)
        {
            ActivityItem activityItem = null;
            switch (ev.Type)
            {
                case IncidentEventType.CommentAdded:
                    var cAdd = ev as CommentAddedEvent;
                    activityItem = new CommentActivityItem(cAdd.CommentId, ActivityType.CommentAdded, ev.ProcessTimeUtc, userName, cAdd.Comment, padding, isSingleItem);
                    break;
                case IncidentEventType.CommentChanged:
                    var cChanged = ev as CommentChangedEvent;
                    activityItem = new CommentActivityItem(cChanged.CommentId, ActivityType.CommentChanged, ev.ProcessTimeUtc, userName, cChanged.Comment, padding, isSingleItem);
                    break;
                case IncidentEventType.CommentDeleted:
                    var cDeleted = ev as CommentDeletedEvent;
                    activityItem = new CommentActivityItem(cDeleted.CommentId, ActivityType.CommentDeleted, ev.ProcessTimeUtc, userName, string.Empty, padding, isSingleItem);
                    break;
                default:
                    break;
            }
            return activityItem;
        }
    }
}
