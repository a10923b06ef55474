/*
 * Builds the list of incident actions shown for one incident and carries them out. GetActions
 * loads the incident states once into _states. It then returns five ExtendedCommand objects, each
 * pairing a resource label key with an execute handler and a can-execute predicate. The predicates
 * combine the logged-on user's id with the privileges granted in the identity claims. The handlers
 * either navigate to the place-on-hold page, ask the user to pick a value through the value
 * selection service, or send an incident command through the API service. GetActions and the
 * change-state handler share the state list, and whichever runs first fills it.
 */
using Lantedor.Mobile.Core.Commands;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Pages.Views;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.MissionControl.Services
{
    /// <summary>
    /// Lists the same three privilege ids held in the constants below, so a change to one has to be
    /// made in both places.
    /// </summary>
    [PrivilegeUsage(new[] { "{802E26D5-DB95-404B-B569-B5F61DF2E9E6}", "{F0BDEB0B-4696-4655-97D2-6368B45899FA}", "{FBD95F37-5D3A-47F4-8576-D021A48F3E4C}" })]
    public class IncidentActionsService : IIncidentActionsService
    {
        private const string ReleaseOwnership = "{802E26D5-DB95-404B-B569-B5F61DF2E9E6}";
        private const string TakeOwnership = "{F0BDEB0B-4696-4655-97D2-6368B45899FA}";
        private const string ChangePriority = "{FBD95F37-5D3A-47F4-8576-D021A48F3E4C}";

        private readonly INavigationService _navigationService;
        private readonly IMCIncidentApiService _mcApiService;
        private readonly IIncidentPriorityService _incidentPriorityService;
        private readonly IIncidentStateService _incidentStateService;
        private readonly IWorkspaceSecurityCenterClient _securityCenterClient;
        private readonly IValueSelectionService _valueSelectionService;
        private readonly IPageDialogService _pageDialogService;

        // Cached state definitions, filled on first use and not refreshed afterwards by this
        // instance; GetActions and OnChangeStateExecuted both look states up here by id and by
        // name.
        private IList<State> _states;

        private Guid LoggedUser => _securityCenterClient.IdentityClaims.UserId;

        public IncidentActionsService(INavigationService navigationService, IMCIncidentApiService mcApiService,
            IWorkspaceSecurityCenterClient securityCenterClient, IValueSelectionService valueSelectionService,
            IPageDialogService pageDialogService, IIncidentPriorityService incidentPriorityService, IIncidentStateService incidentStateService)
        {
            _navigationService = navigationService;
            _mcApiService = mcApiService;
            _securityCenterClient = securityCenterClient;
            _valueSelectionService = valueSelectionService;
            _pageDialogService = pageDialogService;
            _incidentPriorityService = incidentPriorityService;
            _incidentStateService = incidentStateService;
        }

        public async System.Threading.Tasks.Task<IList<ExtendedCommand>> GetActions(IncidentItem incident)
        {
            if (_states == null)
                _states = await _incidentStateService.GetStates();

            // The lambdas capture incident, so each can-execute predicate reads OwnerId and
            // StateId when it runs. Release is enabled when the user owns the incident, or holds
            // the release privilege and someone owns it; with no owner, all three checks are
            // false. Take is enabled with the take privilege when the owner is nobody or another
            // user. Place on hold also needs the current state to list the parked state among its
            // outgoing states.
            return new List<ExtendedCommand>
            {
                new ExtendedCommand("STE_LABEL_RELEASE_OWNERSHIP", () => OnReleaseOwnershipExecuted(incident), () =>
                    CanForceReleaseOwnershipFromOtherOwner(incident.OwnerId) ||
                    CanReleaseOwnershipFromMyself(incident.OwnerId) ||
                    CanReleaseOwnershipFromOwner(incident.OwnerId)),
                new ExtendedCommand("STE_LABEL_TAKE_OWNERSHIP", () => OnChangeOwnershipExecuted(incident), () => CanTakeOwnershipFromOwner(incident.OwnerId) || CanTakeOwnershipFromNobody(incident.OwnerId)),
                new ExtendedCommand("STE_LABEL_CHANGE_STATE", () => OnChangeStateExecuted(incident), () => CanChangeState(incident)),
                new ExtendedCommand("STE_LABEL_PLACE_ON_HOLD", () => OnPlaceOnHoldExecuted(incident), () => CanChangeState(incident) && _states.First(s => s.Id == incident.StateId).OutgoingStateIds.Any(s => s == StateGuids.Parked)),
                new ExtendedCommand("STE_LABEL_CHANGE_PRIORITY", () => OnChangePriorityExecuted(incident), () => IsPrivilegeGranted(ChangePriority)),
            };
        }

        private async void OnPlaceOnHoldExecuted(IncidentItem incident)
        {
            await _navigationService.NavigateAsync(Navigation.Id + "/" + PlaceOnHoldPage.PageId, new PlaceOnHoldParameters(incident.Id), true);
        }

        private async void OnChangePriorityExecuted(IncidentItem incident)
        {
            var priorities = await _incidentPriorityService.GetPriorities();

            // Obtient la réponse en attente de l'utilisateur
            var selection = await
                _valueSelectionService.SelectFromWithInitialSelection(priorities.Select(s => s.Name).ToList(),
                    incident.PriorityName).RunWithListResult<string>();

            // Priorities are matched back by display name, so an empty selection gives null and
            // nothing is sent; picking the current priority name also sends nothing.
            var selectedPriority =
                priorities.FirstOrDefault(p => p.Name == selection.FirstOrDefault());

            if (selectedPriority != null && selectedPriority.Name != incident.PriorityName)
            {
                await _mcApiService.SendIncidentCommand(new ChangePriorityCommand(incident.Id, selectedPriority.Id));
            }
        }

        private async void OnChangeStateExecuted(IncidentItem incident)
        {
            if (_states == null)
                _states = await _incidentStateService.GetStates();

            var current = _states.FirstOrDefault(s => s.Id == incident.StateId);

            // By operator precedence the filter keeps the current state plus every outgoing state
            // except the parked one, which has its own place-on-hold action.
            var selection = await
                _valueSelectionService.SelectFromWithInitialSelection(_states
                        .Where(s => s.Id == current.Id || current.OutgoingStateIds.Contains(s.Id) && s.Id != StateGuids.Parked)
                        .Select(s => s.Name).ToList(), incident.StateName)
                    .RunWithListResult<string>();

            var selectedState =
                _states.FirstOrDefault(p => p.Name == selection.FirstOrDefault());

            if (selectedState != null && selectedState.Id != incident.StateId)
            {

                // Closing needs a confirmation, and answering no returns before any command is
                // sent; any other target state is sent without asking.
                if (selectedState.Id == StateGuids.Closed && await _pageDialogService.DisplayAlertAsync(string.Empty,
                        ResourcesProvider.GetString("STE_MESSAGE_INFO_CLOSE_INCIDENT_CONFIRMATION", true, null, false),
                        ResourcesProvider.GetString("STR_YES", true, null, false), ResourcesProvider.GetString("STR_NO", true, null, false)) == false)
                {
                    return;
                }

                await _mcApiService.SendIncidentCommand(new ChangeStateCommand(incident.Id, selectedState.Id));
            }
        }

        private async void OnReleaseOwnershipExecuted(IncidentItem incident)
        {
            await _mcApiService.SendIncidentCommand(new ReleaseOwnershipCommand(incident.Id));
        }

        private async void OnChangeOwnershipExecuted(IncidentItem incident)
        {
            await _mcApiService.SendIncidentCommand(new TakeOwnershipCommand(incident.Id));
        }

        // The privilege constants are parsed from their braced string form on every call and
        // looked up among the granted privilege ids of the current identity claims.
        private bool IsPrivilegeGranted(string id) => _securityCenterClient.IdentityClaims.GrantedPrivileges
            .Contains(new Guid(id));

        private bool CanReleaseOwnershipFromOwner(Guid? owner) =>
            owner == LoggedUser || IsPrivilegeGranted(ReleaseOwnership) && owner != null;

        private bool CanReleaseOwnershipFromMyself(Guid? owner) => owner == LoggedUser;

        private bool CanForceReleaseOwnershipFromOtherOwner(Guid? owner) => IsPrivilegeGranted(ReleaseOwnership) && owner != null && owner != LoggedUser;

        private bool CanTakeOwnershipFromOwner(Guid? owner) => IsPrivilegeGranted(TakeOwnership) && owner != null && owner != LoggedUser;

        private bool CanTakeOwnershipFromNobody(Guid? owner) => IsPrivilegeGranted(TakeOwnership) && owner == null;

        // A state change requires the privilege held in TakeOwnership and an incident that is
        // either unowned or owned by the logged-on user.
        private bool CanChangeState(IncidentItem incident) => IsPrivilegeGranted(TakeOwnership) && (incident.OwnerId == null || incident.OwnerId == LoggedUser);
    }
}
