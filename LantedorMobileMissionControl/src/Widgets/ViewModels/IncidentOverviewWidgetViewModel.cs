/*
 * Drives an incident overview widget: it resolves one incident, shows its title and state, works
 * out which navigation and procedure actions are enabled, and keeps a single "latest activity"
 * entry current. SetManagedItem is the entry point: it loads the incident provider, looks up the
 * incident, fills the secondary actions, hooks change handlers and then runs RefreshIncident and
 * UpdateLatestActivityItem. The constructor subscribes to incident events, but they are only acted
 * on once Incident is set. Destroy detaches the handlers that SetManagedItem attached and disposes
 * the event subscription. Most members dereference Incident without a null check, so
 * SetManagedItem must have found an incident before the commands run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.DataTemplates;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Maps;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Mobile.MissionControl.Pages;
using static Lantedor.Mobile.MissionControl.Pages.Pages;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Widgets.ViewModels
{
    /// <summary>
    /// The same privilege id is checked again in RefreshIncident as one of the conditions for
    /// CanStartContinueProcedure.
    /// </summary>
    [PrivilegeUsage("{F0BDEB0B-4696-4655-97D2-6368B45899FA}")]
    public sealed class IncidentOverviewWidgetViewModel : WidgetViewModel
    {
        private readonly IAlarmService _alarmService;
        private readonly IIncidentActionsService _incidentActionsService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IIncidentProvider _incidentProvider;
        private readonly INavigationService _navigationService;
        private readonly IMapService _mapService;
        private readonly IWorkspace _workspace;
        private readonly IMCIncidentApiService _incidentApiService;
        private readonly IIncidentEventsService _incidentEventsService;
        private readonly IActivitiesBuilderService _activitiesBuilderService;
        private readonly IIncidentEventsReceiver _incidentEventsReceiver;

        /// <summary>
        /// Stays null until SetManagedItem finds the incident in the provider.
        /// </summary>
        private IIncidentItem _incident;
        private string _subTitle;
        private bool _canNavigateToEntity;
        private bool _canNavigateToMap;
        private bool _canStartContinueProcedure;
        private bool _isProcedureStarted;
        private bool _isProcedureCompleted;
        private bool _isProcedureInterrupted;
        /// <summary>
        /// After UpdateLatestActivityItem succeeds, this holds exactly one item, and a copy of it
        /// is published through LatestActivityItems.
        /// </summary>
        private ObservableRangeCollection<ActivityItem> _latestActivityItems = new ObservableRangeCollection<ActivityItem>();
        private DataTemplateSelector _activitiesTemplateSelector = new ActivitiesTemplateSelector();
        private bool _isLatestActivityAvailable;

        /// <summary>
        /// A current step equal to this id makes RefreshIncident treat the procedure as completed
        /// and never as interrupted.
        /// </summary>
        private readonly Guid DynamicSopFinalStep = new Guid("8B4719CE-0FB9-4A8C-B1CE-7824D77A3C48");
        /// <summary>
        /// Created in the constructor and disposed in Destroy.
        /// </summary>
        private IDisposable _incidentEventObserver;

        public IIncidentItem Incident
        {
            get => _incident;
            set => SetProperty(ref _incident, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }

        public bool CanNavigateToEntity
        {
            get => _canNavigateToEntity;
            set => SetProperty(ref _canNavigateToEntity, value);
        }

        public bool CanNavigateToMap
        {
            get => _canNavigateToMap;
            set => SetProperty(ref _canNavigateToMap, value);
        }

        public bool CanStartContinueProcedure
        {
            get => _canStartContinueProcedure;
            set => SetProperty(ref _canStartContinueProcedure, value);
        }

        public bool IsProcedureStarted
        {
            get => _isProcedureStarted;
            set => SetProperty(ref _isProcedureStarted, value);
        }

        public bool IsProcedureCompleted
        {
            get => _isProcedureCompleted;
            set => SetProperty(ref _isProcedureCompleted, value);
        }

        public bool IsProcedureInterrupted
        {
            get => _isProcedureInterrupted;
            set => SetProperty(ref _isProcedureInterrupted, value);
        }

        public bool IsLatestActivityAvailable
        {
            get => _isLatestActivityAvailable;
            set => SetProperty(ref _isLatestActivityAvailable, value);
        }

        public ObservableRangeCollection<ActivityItem> LatestActivityItems
        {
            get => _latestActivityItems;
            set => SetProperty(ref _latestActivityItems, value);
        }

        public DataTemplateSelector ActivitiesTemplateSelector => _activitiesTemplateSelector;

        public override bool IsFullScreenSupported => true;

        /// <summary>
        /// Compared with the incident's OwnerId to decide whether the current user may run the
        /// procedure.
        /// </summary>
        private Guid LoggedUser => WorkspaceSecurityCenterClient.IdentityClaims.UserId;

        /// <summary>
        /// The string is parsed on each call, so a malformed id makes new Guid throw a
        /// FormatException.
        /// </summary>
        private bool IsPrivilegeGranted(string id) => WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid(id));

        public ActionCommand SelectLocationCommand { get; }

        public ActionCommand ShowIncidentActionsCommand { get; }

        public ActionCommand NavigateToMapCommand { get; }

        public ActionCommand StartContinueProcedureCmd { get; }

        public ActionCommand EditProcedureCommand { get; }

        public ActionCommand ExpandLatestActivityCmd { get; }

        public IncidentOverviewWidgetViewModel(IWorkspaceSecurityCenterClient scClient, IAlarmService alarmService, IIncidentActionsService incidentActionsService,
            IPageDialogService pageDialogService, IIncidentProvider incidentProvider, INavigationService navigationService, IMapService mapService,
            IWorkspace workspace, IExternalModuleActionService externalModuleActionService, IMCIncidentApiService incidentApiService,
            IIncidentEventsService incidentEventsService, IActivitiesBuilderService activitiesBuilderService, IIncidentEventsReceiver incidentEventsReceiver)
            : base(scClient, pageDialogService, externalModuleActionService)
        {
            // Each of these three commands is enabled by a flag that RefreshIncident sets.
            // ObservesProperty re-raises CanExecuteChanged whenever that flag changes.
            SelectLocationCommand = new ActionCommand(OnSelectLocationCommandExecute, () => CanNavigateToEntity).ObservesProperty(() => CanNavigateToEntity);
            NavigateToMapCommand = new ActionCommand(OnNavigateToMapCommandExecute, () => CanNavigateToMap).ObservesProperty(() => CanNavigateToMap);
            StartContinueProcedureCmd = new ActionCommand(OnStartContinueProcedureCmdExecute, () => CanStartContinueProcedure).ObservesProperty(() => CanStartContinueProcedure);
            // Has no can-execute predicate, so it stays enabled. OnEditProcedureCmdExecute decides
            // what to do.
            EditProcedureCommand = new ActionCommand(OnEditProcedureCmdExecute);
            // The incident's actions are the widget's secondary actions.
            ShowIncidentActionsCommand = ShowActionsCommand;
            // Reads Incident.Id when it runs, so it depends on SetManagedItem having set Incident.
            ExpandLatestActivityCmd = new ActionCommand(async () => await _navigationService.NavigateAsync(LatestActivity.Id, new LatestActivity.Parameters(Incident.Id)));

            _alarmService = alarmService;
            _incidentActionsService = incidentActionsService;
            _pageDialogService = pageDialogService;
            _incidentProvider = incidentProvider;
            _navigationService = navigationService;
            _mapService = mapService;
            _workspace = workspace;
            _incidentApiService = incidentApiService;
            _incidentEventsService = incidentEventsService;
            _activitiesBuilderService = activitiesBuilderService;
            _incidentEventsReceiver = incidentEventsReceiver;
            // The null-conditional chain plus ?? false means a missing client or feature manager
            // counts as the feature being disabled.
            IsLatestActivityAvailable = WorkspaceSecurityCenterClient?.FeatureManager?.EnabledFeatures.Contains(new Guid("{46841ea7-7379-4f48-a061-2ae371a10e4b}")) ?? false;
            // Turns the receiver's IncidentEventReceived event into an observable. Events for
            // other incidents, or events that arrive before Incident is set, are dropped by the
            // Where filter. Each matching event goes straight to UpdateLatestActivityItem, so no
            // fetch is needed.
            _incidentEventObserver =
                Observable.FromEventPattern<EventHandler<IncidentEvent>, IncidentEvent>(incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived += incidentEventHandler,
                                                                                          incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived -= incidentEventHandler)
                          .Select(args => args.EventArgs)
                          .Where(incidentEvent => Incident != null && incidentEvent.IncidentId == Incident.Id)
                          .Subscribe(async incidentEvent => await UpdateLatestActivityItem(incidentEvent));
        }

        protected override void Destroy(bool destroying)
        {
            // Handlers are detached only when Incident is set. This mirrors SetManagedItem, which
            // returns before attaching any handler when no incident is found.
            if (destroying)
            {
                if (_incidentProvider != null && Incident != null)
                {
                    _incidentProvider.Incidents.CollectionChanged -= IncidentsCollectionChanged;
                    ((BindableBase)Incident).PropertyChanged -= OnIncidentPropertyChanged;
                    ((IncidentItem)Incident).ProcedureTypeChanged -= OnProcedureTypeChanged;
                }

                // Disposed whether or not an incident was ever loaded, because the subscription is
                // made in the constructor.
                _incidentEventObserver?.Dispose();
            }

            base.Destroy(destroying);
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            // The base call always receives isCompact false, whatever the caller passed.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);

            if (_incidentProvider != null)
            {
                // The provider is initialized before Get so that the lookup searches a loaded
                // incident list.
                await _incidentProvider.Initialize(true);
                // A map object supplies the id of its embedded incident. Any other value is cast
                // to IIncidentItem, so any other type throws InvalidCastException.
                var id = managedItem is McIncidentMapObject mapObject ? mapObject.Incident.Id : ((IIncidentItem)managedItem).Id;
                Incident = await _incidentProvider.Get(id);
                // When the incident is not found, no actions, handlers or refresh are applied, and
                // the widget keeps whatever the base call set up.
                if (Incident == null)
                    return;

                // SecondaryActions is replaced only when the service returns a list. A null result
                // leaves the current actions in place.
                var actions = await _incidentActionsService.GetActions((IncidentItem)Incident);
                if (actions != null)
                {
                    SecondaryActions.Clear();
                    SecondaryActions.AddRange(actions);
                }

                ((BindableBase)Incident).PropertyChanged += OnIncidentPropertyChanged;
                ((IncidentItem)Incident).ProcedureTypeChanged += OnProcedureTypeChanged;
                _incidentProvider.Incidents.CollectionChanged += IncidentsCollectionChanged;

                // Runs after the handlers are attached, so the widget can show the current state
                // before any change arrives.
                await RefreshIncident();
                await UpdateLatestActivityItem();
            }
        }

        private void IncidentsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the empty case is handled: when the provider's list becomes empty after any
            // change, the widget asks to close. Other additions or removals are ignored.
            if (_incidentProvider.Incidents.Count == 0)
            {
                base.OnCloseRequested(true);
            }
        }

        private void OnIncidentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Event handlers cannot await, so the refresh runs fire-and-forget. Any exception is
            // traced instead of being propagated.
            RefreshIncident().OnException(c => Xamarin.Forms.Application.Current.Trace("Exception thrown while refreshing incidents", c)).FireAndForget();
        }

        private void OnProcedureTypeChanged(object sender, EventArgs e)
        {
            RefreshIncident().OnException(c => Xamarin.Forms.Application.Current.Trace("Exception thrown while refreshing incidents", c)).FireAndForget();
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Recomputes every displayed value from the current incident. IsProcedureInterrupted is
        /// computed first because IsProcedureCompleted reads it, and both must be set before
        /// CanStartContinueProcedure, which reads both. Example: a step that is neither empty nor
        /// the final id, with state Solved, gives interrupted true and completed false. The final
        /// step with state InProgress gives interrupted false and completed true. An empty step
        /// gives false for both.
        /// </summary>
        private async Task RefreshIncident()
        {
            // There is no space before the parenthesis: name "Fire" and display id 12 give
            // "Fire(12)".
            Header = Incident.Name + "(" + Incident.DisplayId + ")";
            // With no owner name, only the state name is shown. Otherwise the owner follows in
            // parentheses, as in "Open (owner)".
            SubTitle = string.IsNullOrEmpty(Incident.OwnerName) ? Incident.StateName : $"{Incident.StateName} ({Incident.OwnerName})";
            CanNavigateToEntity = await EvaluateCanNavigateToEntity(Incident);
            // A default (unset) geocoordinate only counts as a location when there is a location
            // entity.
            CanNavigateToMap = Incident.LocationEntity != null || Incident.GeoCoordinate != default;
            IsProcedureInterrupted = Incident.CurrentStepId.HasValue && Incident.CurrentStepId != Guid.Empty && Incident.CurrentStepId != DynamicSopFinalStep &&
                (Incident.StateId == StateGuids.Closed || Incident.StateId == StateGuids.Solved);
            IsProcedureCompleted = !IsProcedureInterrupted && Incident.CurrentStepId.HasValue && Incident.CurrentStepId != Guid.Empty &&
                (Incident.CurrentStepId == DynamicSopFinalStep || Incident.StateId == StateGuids.Solved || Incident.StateId == StateGuids.Closed);
            // All of these must hold: the privilege is granted, the incident is unowned or owned
            // by the logged-in user, the procedure is neither interrupted nor completed, and both
            // a procedure id and a current step id are set and non-empty.
            CanStartContinueProcedure = IsPrivilegeGranted("{F0BDEB0B-4696-4655-97D2-6368B45899FA}") && (Incident.OwnerId == null || Incident.OwnerId == LoggedUser) &&
                !IsProcedureInterrupted && !IsProcedureCompleted && Incident.ProcedureId != null && Incident.ProcedureId != Guid.Empty &&
                Incident.CurrentStepId != null && Incident.CurrentStepId != Guid.Empty;
            // Each StateChanged event is cast to StateChangedEvent. An incident that once reached
            // InProgress counts as started even if its state later returns to New.
            bool hasTransitionToInProgess = (await _incidentEventsService.GetEvents(Incident.Id, IncidentEventType.StateChanged)).Any(state => ((StateChangedEvent)state).StateId == StateGuids.InProgress);
            IsProcedureStarted = hasTransitionToInProgess || Incident.StateId != StateGuids.New;
        }

        /// <summary>
        /// With no event given, the newest one is fetched (offset 0, limit 1). If there are no events
        /// at all, the list is left unchanged.
        /// </summary>
        private async Task UpdateLatestActivityItem(IncidentEvent incidentEvent = null)
        {
            if (incidentEvent == null)
            {
                // Only the newest event is requested, and the first tuple element is discarded.
                var (_, events) = await _incidentEventsService.GetEvents(Incident.Id, offset: 0, limit: 1);
                incidentEvent = events?.FirstOrDefault();
            }

            // This covers both an explicit null argument and an incident with no events.
            if (incidentEvent == null) return;

            // The single event is wrapped in a list for the builder, and only the first activity
            // it returns is used.
            var activities = await _activitiesBuilderService.Build(incidentEvent.ObjectToList(), isSingleItem: true);
            var latestActivity = activities?.FirstOrDefault();
            if (latestActivity != null)
            {
                // The update is posted to the UI thread because the bound collection changes here
                // and this method is also called from the event subscription.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _latestActivityItems.Clear();
                    _latestActivityItems.Add(latestActivity);

                    // Assigning a new collection makes SetProperty raise a change for
                    // LatestActivityItems. Bindings then see a list holding only the latest
                    // activity.
                    LatestActivityItems = new ObservableRangeCollection<ActivityItem>(_latestActivityItems);
                });
            }
        }

        /// <summary>
        /// Returns true at the first registered widget builder that supports the location entity,
        /// checking builders one after another. No location, or no supporting builder, gives false.
        /// </summary>
        private async Task<bool> EvaluateCanNavigateToEntity(IIncidentItem item)
        {
            if (item.LocationEntity == null)
                return false;

            var builders = _workspace.Components.Get<IWidgetBuilder>();
            foreach (var builder in builders)
            {
                if (await builder.IsSupported(new WidgetViewContext(item.LocationEntity, EntityCache)))
                    return true;
            }

            return false;
        }

        private void OnSelectLocationCommandExecute()
        {
            object item = Incident.LocationEntity;
            // An alarm location is replaced by its first active alarm. If no alarm is active, item
            // becomes null and no navigation happens.
            if (Incident.LocationEntity is AlarmEntity alarm)
            {
                var alarmInstance = _alarmService.GetEntityActiveAlarms(alarm)?.FirstOrDefault();
                item = alarmInstance;
            }

            // CanNavigateToEntity reflects the last refresh, so it is checked again here before
            // navigating.
            if (item != null && CanNavigateToEntity)
                OnNavigationRequested(new object[] { item });
        }

        private async void OnNavigateToMapCommandExecute()
        {
            // When the widget was opened from a map object, the current map is simply re-centred
            // on that object's coordinate with a bounds size of 500, and no page is opened.
            if (ManagedItem is McIncidentMapObject mapObject)
            {
                _mapService.SetViewArea(new GeoBounds(new GeoCoordinate(mapObject.Latitude, mapObject.Longitude), 500));
                return;
            }

            // Otherwise the map page is opened under the navigation page, zoomed to this incident.
            var pageParameters = new global::Lantedor.Mobile.Interfaces.Pages.Map.Parameters
            {
                ZoomedEntity = Incident.Id
            };

            await _navigationService.NavigateAsync(global::Lantedor.Mobile.Interfaces.Pages.Navigation.Id + "/" + global::Lantedor.Mobile.Interfaces.Pages.Map.Id, pageParameters, animated: true);
        }

        private async void OnStartContinueProcedureCmdExecute()
        {
            // A procedure that has not started is first moved to InProgress. A null response from
            // the API aborts the navigation. An already started procedure opens directly.
            if (!IsProcedureStarted && await _incidentApiService.SendIncidentCommand(new ChangeStateCommand(Incident.Id, StateGuids.InProgress)) == null)
                return;
            await _navigationService.NavigateAsync(Procedures.Id, new Procedures.Parameters(Incident.Id));
        }

        private async void OnEditProcedureCmdExecute()
        {
            var displayPage = true;
            // The flag is read once so that a refresh during the dialog cannot change which branch
            // runs.
            var isProcedureCompleted = IsProcedureCompleted;
            if (isProcedureCompleted)
            {
                displayPage = await _pageDialogService.DisplayAlertAsync(
                                  ResourcesProvider.GetString("STE_LABEL_EDIT_PROCEDURE"),
                                  ResourcesProvider.GetString("STE_MESSAGE_INFO_EDIT_PROCEDURE"),
                                  ResourcesProvider.GetString("STE_LABEL_EDIT"),
                                  ResourcesProvider.GetString("STR_CANCEL"));
            }

            // On confirmation, the procedure is stepped back with a Previous answer so it can be
            // edited. Cancelling skips both the command and the navigation. A procedure that is
            // not completed opens without a dialog or a command.
            if (isProcedureCompleted && displayPage)
                await _incidentApiService.SendIncidentCommand(new AnswerProcedureStepCommand(Incident.Id, ProcedureStepActionType.Previous,
                Guid.Empty, ""));

            if (displayPage)
                await _navigationService.NavigateAsync(Procedures.Id, new Procedures.Parameters(Incident.Id));
        }
    }
}
