/*
 * Builds the alarm report for the logged-on user and handles selecting and acknowledging the
 * listed alarm instances. On initialization it loads the saved alarm filter and active-only
 * setting, then either refreshes the whole list or, for direct navigation, refreshes and selects
 * one instance. A refresh gets the user's related alarms, narrows them by the selected alarm or
 * the filter, queries their instances, fetches each distinct alarm entity's color in one
 * transaction, and orders the items. A tap either shows the instance in the drawer and highlights
 * it, or in multi-select mode toggles it in SelectedItems; a semaphore guards that collection
 * across the selection, unselect and acknowledge paths. Acknowledging snapshots the selection,
 * clears it, acknowledges each instance in turn, shows one toast and reloads the list.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Data;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Data;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Services;
using Prism.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Pages.ViewModels
{
    [PrivilegeUsage("d72f6995-548c-4c38-a4fa-0fddd2a7674d", "{c1514a8e-a820-4d4b-a51f-e5c5802ca58b}")]
    public sealed class AlarmReportPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Key under which the filter's chosen alarm ids are kept in session data; it is read in
        /// InitializeAsync and written only when the filter page returns a changed filter.
        /// </summary>
        private static Guid FilterAlarmsId = Guid.Parse("9b019b44-1a6f-4393-97d5-e81c6f89cd41");
        /// <summary>
        /// The filter is readonly, so every change reaches it through its Alarms setter or Copy;
        /// its Alarms feed FilterAlarmsToQuery and its ShowActiveOnly flag feeds both the full
        /// query and the single-item refresh.
        /// </summary>
        private readonly AlarmsReportFilter _alarmsReportFilter = new AlarmsReportFilter();
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IToastMessageService _toastService;
        private readonly IPageDialogService _pageDialogService;
        private readonly ISessionData _sessionData;
        private readonly IAlarmService _alarmService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        /// <summary>
        /// Entity monitor built in the constructor; it caches the user's alarm entities and serves
        /// the current user and alarm lookups. Destroy disposes it and sets it to null, so it must
        /// not be used after destruction.
        /// </summary>
        private IEntityCacheTask _entityCache;
        /// <summary>
        /// The single item highlighted for the drawer; it is unhighlighted when another item is
        /// chosen, when all alarms are unselected and when the drawer is hidden.
        /// </summary>
        private AlarmItem _previouslySelectedAlarmItem;
        /// <summary>
        /// Initial count 1 and maximum 1 make this an async mutex over SelectedItems. It is not
        /// reentrant, so a holder must release it before calling any path that waits on it again.
        /// </summary>
        private SemaphoreSlim _selectedAlarmsSemaphore = new SemaphoreSlim(1, 1);
        public ObservableCollection<AlarmItem> SelectedItems { get; } = new ObservableCollection<AlarmItem>();
        /// <summary>
        /// Backing store for Results; the range collection lets a full refresh add every ordered
        /// item with one Add notification.
        /// </summary>
        private readonly ObservableRangeCollection<AlarmItem> _results = new ObservableRangeCollection<AlarmItem>();
        bool _isAcknowledgingAlarms = false;
        private bool _canAcknowledgeAlarms;
        private bool _isMultiSelectMode = false;
        private string _headerPrefix;
        private string _header;
        private Guid _selectedAlarmId;
        /// <summary>
        /// The same privilege list is checked on the current user for the page as a whole and on
        /// each alarm entity for each instance.
        /// </summary>
        private readonly List<Guid> _alarmPrivileges = new List<Guid>() { Guid.Parse("{44a227bb-7bda-4719-9969-7703f0056241}") };
        private IDrawerViewModel _drawer;
        private bool _tooManyResults;
        /// <summary>
        /// Stays true until the first refresh sets it to whether any alarm id was left to query.
        /// </summary>
        private bool _isRecipient = true;
        /// <summary>
        /// Taken from the alarm page parameters and passed to GoBackAsync by the Done command.
        /// </summary>
        private bool _directNavigation;

        public ActionCommand RefreshCommand { get; }
        public ActionCommand ToggleMultiSelectCommand { get; }
        public ActionCommand AckAllCommand { get; }
        public ActionCommand AcknowledgeSelectionCommand { get; }
        public ActionCommand FilterCommand { get; }
        public ActionCommand<IAlarmInstance> SelectCommand { get; }
        public ActionCommand DoneCommand { get; }

        public bool IsAcknowledgingAlarms
        {
            get => _isAcknowledgingAlarms;
            set => SetProperty(ref _isAcknowledgingAlarms, value);
        }

        public bool IsMultiSelectMode
        {
            get => _isMultiSelectMode;
            set => SetProperty(ref _isMultiSelectMode, value);
        }

        /// <summary>
        /// Indicate if the alarm can be acknowledged
        /// </summary>
        public bool CanAcknowledgeAlarms
        {
            get => _canAcknowledgeAlarms;
            set => SetProperty(ref _canAcknowledgeAlarms, value);
        }

        public string HeaderPrefix
        {
            get => _headerPrefix;
            set => SetProperty(ref _headerPrefix, value);
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public Guid SelectedAlarmId
        {
            get => _selectedAlarmId;
            set => SetProperty(ref _selectedAlarmId, value);
        }

        public IDrawerViewModel Drawer
        {
            get => _drawer;
            // Setting a drawer subscribes OnDrawerHidden to it through OnDrawerChanged.
            set => SetProperty(ref _drawer, value, OnDrawerChanged);
        }

        /// <summary>
        /// The list of result shown in the alarm report.
        /// </summary>
        public IList Results => _results;

        /// <summary>
        /// Indicate if there is too many results in the alarm report
        /// </summary>
        public bool TooManyResults
        {
            get => _tooManyResults;
            set => SetProperty(ref _tooManyResults, value);
        }

        /// <summary>
        /// Indicate if the current user is related to any alarm.
        /// </summary>
        public bool IsRecipient
        {
            get => _isRecipient;
            set => SetProperty(ref _isRecipient, value);
        }

        public bool DirectNavigation
        {
            get => _directNavigation;
            set => SetProperty(ref _directNavigation, value);
        }

        public int MaxResultShown { get; }

        /// <summary>
        /// Create the Alarm Report page view model.
        /// </summary>
        /// <param name="navigationService">The <see cref="INavigationService"/>.</param>
        /// <param name="scClient">The workspace security center client.</param>
        /// <param name="toastService">The toast messages display service.</param>
        /// <param name="alarmService">The alarm services.</param>
        public AlarmReportPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IToastMessageService toastService,
            IAlarmService alarmService,
            IPageDialogService pageDialogService,
            ISessionData sessionData,
            IPersistentSettingsService persistentSettingsService)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _toastService = toastService;
            _pageDialogService = pageDialogService;
            _sessionData = sessionData;
            _alarmService = alarmService;
            _persistentSettingsService = persistentSettingsService;
            _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor();
            // Refresh is disabled while IsBusy is true; ObservesProperty re-evaluates that
            // whenever IsBusy changes, and RefreshAsync sets IsBusy itself.
            RefreshCommand = new ActionCommand(OnRefreshExecute, OnRefreshCanExecute).ObservesProperty(() => this.IsBusy);
            // The toggle is enabled when alarms can be acknowledged or when multi-select is
            // already on, so the mode can always be left, but never while an acknowledgement is
            // running.
            ToggleMultiSelectCommand = new ActionCommand(OnCommandToggleMultiSelectExecute, OnCommandToggleMultiSelectCanExecute).ObservesProperty(() => this.CanAcknowledgeAlarms).ObservesProperty(() => this.IsAcknowledgingAlarms);
            FilterCommand = new ActionCommand(OnFilterCommandExecute);
            SelectCommand = new ActionCommand<IAlarmInstance>(OnSelectCommandExecute);
            DoneCommand = new ActionCommand(OnDoneCommandExecute);

            // Both acknowledge commands are disabled while IsAcknowledgingAlarms is true, which
            // blocks a second run from starting during the first.
            AcknowledgeSelectionCommand = new ActionCommand(OnAcknowledgeSelectedItemsCommandExecute, OnAcknowledgeSelectedItemsCommandCanExecute).ObservesProperty(() => this.IsAcknowledgingAlarms);
            AckAllCommand = new ActionCommand(OnAcknowledgeAllCommandExecute, OnAcknowledgeAllCommandCanExecute).ObservesProperty(() => this.IsAcknowledgingAlarms);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            // Loads the saved alarm ids and falls back to an empty list when none were stored.
            _alarmsReportFilter.Alarms = _sessionData.Load(FilterAlarmsId, new List<Guid>());
            _alarmsReportFilter.ShowActiveOnly = _persistentSettingsService.ShowActiveAlarmsOnly;
            // Alarm page parameters mean the page was opened for one alarm: SelectedAlarmId then
            // narrows the query to that alarm alone, and the given instance is selected once the
            // list is loaded.
            if (parameters is Pages.Alarm.Parameters pageParameters)
            {
                DirectNavigation = pageParameters.DirectNavigation;
                SelectedAlarmId = pageParameters.AlarmId;
                // Not awaited; ShowInstanceAsync traces its own exceptions.
                ShowInstanceAsync(pageParameters.InstanceId).FireAndForget();
            }
            else
            {
                RefreshCommand.Execute();
            }
        }

        public async Task ShowInstanceAsync(int instanceId)
        {
            try
            {
                // The refresh has to finish first so SelectAlarmInstanceAsync can find the
                // instance among the loaded items before it falls back to a service lookup.
                await RefreshAsync();
                await SelectAlarmInstanceAsync(instanceId);
            }
            catch (Exception e)
            {
                Application.Current.Trace("Unable to show alarm from instance " + instanceId, e);
            }
        }

        public override bool OnAndroidBackButtonPressed()
        {
            // Returns false when there is no drawer, leaving the back press to the default
            // handling.
            return Drawer?.OnAndroidBackButtonPressed() ?? false;
        }

        private async Task<bool> CanAcknowledgeAlarmsAsync()
        {
            bool result = false;
            // The result is true only when the current user holds the privileges and at least one
            // loaded item can be acknowledged; a missing user or an empty list gives false.
            UserEntity currentUser = await this._entityCache.GetEntityAsync<UserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId);

            if (currentUser != null)
            {
                var hasAcknowledgePrivileges = await currentUser.HasPrivilegesAsync(_alarmPrivileges);
                result = hasAcknowledgePrivileges && _results.Any(alarmItem => alarmItem.CanAcknowledge);
            }
            return result;
        }

        private Task<bool> CanAcknowledgeAlarmAsync(AlarmEntity alarm, IAlarmInstance alarmInstance)
        {
            // An instance is acknowledgeable only when its alarm entity was found and its state is
            // not Acked; only then is the entity's privilege check awaited, otherwise false is
            // returned at once.
            var result = alarm != null && alarmInstance.State != nameof(AlarmStates.Acked);
            return result
                    ? alarm.HasPrivilegesAsync(_alarmPrivileges)
                    : Task.FromResult(false);
        }

        // Exit multi-selection mode if there are no alarms to select
        private void DeactiveMultiSelectModeIfEmptyOrNoPrivilege()
        {
            // Runs after an acknowledgement and reload. Going through the command rather than
            // clearing the flag also hides the drawer and clears the selection.
            if (_results != null && IsMultiSelectMode)
            {
                if (!_results.Any() || _results.All(alarm => !alarm.CanAcknowledge))
                {
                    ToggleMultiSelectCommand.Execute();
                }
            }
        }

        private List<Guid> FilterAlarmsToQuery(IEnumerable<IAlarmEntity> alarms)
        {
            var alarmsToQuery = new List<Guid>();
            // A selected alarm overrides everything: only its id is queried. Otherwise the user's
            // alarm ids are intersected with the filter. For example, user alarms {A, B, C} with
            // filter {B, D} query {B}; with filter {D} the intersection is empty, so all of {A, B,
            // C} are queried.
            if (this.SelectedAlarmId != Guid.Empty)
            {
                alarmsToQuery.Add(this.SelectedAlarmId);
            }
            else
            {
                alarmsToQuery.AddRange(alarms.Select(alarmEntity => alarmEntity.Id).ToList());
                var filteredAlarms = _alarmsReportFilter.Alarms;
                if (_alarmsReportFilter.HasAlarms)
                {
                    var intersectedAlarms = alarmsToQuery.Intersect(filteredAlarms).ToList();
                    if (intersectedAlarms.Count > 0)
                    {
                        alarmsToQuery = intersectedAlarms;
                    }
                    // The filter is overwritten with the intersection even when it is empty, so
                    // ids no longer related to the user are dropped from it. In the {D} example
                    // above the filter ends up empty.
                    _alarmsReportFilter.Alarms = intersectedAlarms;
                }
            }
            return alarmsToQuery;
        }

        private async Task<IEnumerable<IAlarmEntity>> GetUserAlarmsAsync()
        {
            // A failure leaves this empty list in place, so the refresh then treats the user as
            // related to no alarm.
            IEnumerable<IAlarmEntity> userAlarms = new List<IAlarmEntity>();
            try
            {
                userAlarms = await _alarmService.GetCurrentUserRelatedAlarms();

                // Save the alarm entity in the entity cache
                await _entityCache.AddEntitiesAsync<IAlarmEntity>(userAlarms, true);
            }
            catch (Exception e)
            {
                Application.Current.Trace("Unable to retrieve current user alarms", e);
            }
            return userAlarms;
        }

        private bool HasTooManyResults()
        {
            // A count equal to the service's limit already counts as too many.
            return _results != null && _results.Count >= this._alarmService.MaxResultShown;
        }

        private void HideDrawer()
        {
            // Does nothing when no drawer is set.
            Drawer?.ResetRequested();
        }

        private void Refresh(AlarmItem alarm)
        {
            if (alarm != null)
            {
                RefreshAsync(alarm).OnException(ex => Application.Current.Trace("Unable to refresh alarm " + alarm.AlarmName, ex)).FireAndForget(); // We forget because we cannot await for the other things to happen anyway
            }
        }

        private void Refresh()
        {
            this.RefreshAsync().OnException(ex => Application.Current.Trace("Unable to refresh alarms", ex)).FireAndForget(); // We forget because we cannot await for the other things to happen anyway
        }

        private async Task RefreshAsync()
        {
            // IsBusy is set before the logon check so the refresh command is disabled at once;
            // both the early return and the finally block reset it.
            IsBusy = true;

            if (!_workspaceSecurityCenterClient.IsLoggedOn)
            {
                IsBusy = false;
                return;
            }

            try
            {
                HideDrawer();

                // The list is cleared before the first await, so earlier items are not left behind
                // when the query fails.
                _results.Clear();

                var alarmsToQuery = new List<Guid>();
                //Add query filter
                var userAlarms = await GetUserAlarmsAsync();

                var filteredAlarms = FilterAlarmsToQuery(userAlarms);

                alarmsToQuery.AddRange(filteredAlarms);

                // When no id is left, the instance query is skipped; CanAcknowledgeAlarms below is
                // then false because the list is empty.
                IsRecipient = alarmsToQuery.Any();

                if (IsRecipient)
                {
                    var alarms = await _alarmService.QueryAlarmsAsync(alarmsToQuery, _alarmsReportFilter.ShowActiveOnly);
                    if (alarms.Any())
                    {
                        List<AlarmItem> list = new List<AlarmItem>();
                        var alarmEntities = new Dictionary<Guid, AlarmEntity>();

                        // Every distinct alarm's entity is requested with its Color in one
                        // transaction, and the callbacks fill alarmEntities by alarm id. Distinct
                        // matters because Dictionary.Add throws on a duplicate key when several
                        // instances share an alarm.
                        using (Transaction transaction = _workspaceSecurityCenterClient.CreateTransaction())
                        {
                            var alarmIds = alarms.Select(item => item.AlarmId).Distinct();
                            foreach (var alarmId in alarmIds)
                            {
                                await transaction.QueueAsync(_workspaceSecurityCenterClient.GetEntityAsync<AlarmEntity>(alarmId, "Color"), (entity) =>
                                {
                                    alarmEntities.Add(alarmId, entity);
                                    return Task.CompletedTask;
                                });
                            }
                            await transaction.ExecuteAsync();
                        }

                        foreach (var alarmInstance in alarms)
                        {
                            // An alarm whose entity did not come back makes the indexer throw; the
                            // outer catch traces it, and _results stays empty because items are
                            // added only after this loop.
                            AlarmEntity alarmEntity = alarmEntities[alarmInstance.AlarmId];
                            var canAcknowledgeAlarm = await CanAcknowledgeAlarmAsync(alarmEntity, alarmInstance);
                            AlarmItem item = new AlarmItem(alarmInstance, canAcknowledgeAlarm, alarmEntity.Color);
                            list.Add(item);
                        }

                        // Lower priority values come first, and within one priority the most
                        // recently triggered come first. For example, priority 1 at t1, priority 1
                        // at t2 (later) and priority 2 at t3 are listed as 1@t2, 1@t1, 2@t3.
                        var orderedList = list.OrderBy(r => r.Priority).ThenByDescending(r => r.TriggerTime);
                        _results.AddRange(orderedList, NotifyCollectionChangedAction.Add);

                        //Update the header
                        if (this.SelectedAlarmId != Guid.Empty)
                        {
                            var alarmEntity = await _entityCache.GetEntityAsync<AlarmEntity>(this.SelectedAlarmId);
                            if (alarmEntity != null)
                            {
                                HeaderPrefix = $"{_results.Count} {ResourcesProvider.GetString("STE_LABEL_INSTANCES_OF")}";
                                Header = alarmEntity.Name;
                            }
                        }
                    }
                }

                //Enable or disable ack and multiselect command.
                CanAcknowledgeAlarms = await CanAcknowledgeAlarmsAsync();
                // Recomputed after every full refresh so the banner matches the new count.
                TooManyResults = HasTooManyResults();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Unable to refresh the alarm list", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task RefreshAsync(AlarmItem alarmItem)
        {
            try
            {
                // Re-fetches only this instance; when the service returns null, the list is left
                // unchanged.
                var alarmInstance = await _alarmService.GetAlarmInstance(alarmItem.InstanceId);

                if (alarmInstance != null)
                {
                    // The index is taken before removal so the new item goes back into the same
                    // position and the ordering is kept. An item that is no longer in the list
                    // gives -1, and the Insert then throws into the catch below.
                    var index = _results.IndexOf(alarmItem);
                    _results.Remove(alarmItem);
                    // The color of the old item is reused because the cached entity lookup here
                    // does not request Color.
                    var color = alarmItem.Color;
                    var alarmEntity = await _entityCache.GetEntityAsync<AlarmEntity>(alarmInstance.AlarmId);
                    var canAcknowledgeAlarm = await CanAcknowledgeAlarmAsync(alarmEntity, alarmInstance);

                    var item = new AlarmItem(alarmInstance, canAcknowledgeAlarm, color);
                    // In active-only mode an instance that has become Acked is removed and not put
                    // back.
                    if (!_alarmsReportFilter.ShowActiveOnly || item.State != nameof(AlarmStates.Acked))
                    {
                        _results.Insert(index, item);
                    }
                    CanAcknowledgeAlarms = await CanAcknowledgeAlarmsAsync();
                    TooManyResults = HasTooManyResults();
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Unable to refresh the alarm item " + alarmItem.AlarmName, ex);
            }
        }

        /// <summary>
        /// Instances are acknowledged one at a time. A null response, a non-OK status or an
        /// exception marks the whole run as failed but does not stop the loop; for example, if the
        /// second of three fails, all three are still tried and one error toast is shown.
        /// </summary>
        private async Task AcknowledgeAlarmsAsync(IEnumerable<AlarmItem> alarms)
        {
            bool success = true;

            foreach (var alarm in alarms)
            {
                try
                {
                    var response = await _workspaceSecurityCenterClient.AlarmManager.AckAlarmAsync(alarm.AlarmId, alarm.InstanceId);

                    if (response == null || response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        success = false;
                    }
                    else
                    {
                        Application.Current.Trace("Information", "Alarm acknowledged", $"Alarm: {alarm?.AlarmName} ({alarm?.InstanceId}) - {alarm?.AlarmId}");
                    }
                }
                catch (Exception e)
                {
                    Application.Current.Trace($"Unable to acknowledge alarm {alarm?.AlarmName} ({alarm?.InstanceId}) - {alarm?.AlarmId}", e);
                    success = false;
                }
            }

            var messageToShow = success ? "STR_MESSAGE_ALARMACKNOWLEDGED" : "STR_ERROR_EXECUTE_ACTION";

            // The toast is posted to the main thread because this may run after awaits on another
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this._toastService.DisplayLongToast(ResourcesProvider.GetString(messageToShow));
            });

            if (success)
            {
                Application.Current.Trace("Information", "all selected Alarm acknowledged", "");
            }
        }

        private async Task SelectAlarmInstanceAsync(int instanceId)
        {
            try
            {
                // The loaded AlarmItem is preferred so the selection can highlight it. An instance
                // from the fallback fetch is not an AlarmItem, so it opens in the drawer without
                // any highlight.
                IAlarmInstance alarmInstance = _results.FirstOrDefault(item => item.InstanceId == instanceId);

                if (alarmInstance == null)
                {
                    alarmInstance = await _alarmService.GetAlarmInstance(instanceId);
                }

                // The command runs even if the fallback fetch returned null.
                SelectCommand.Execute(alarmInstance);
            }
            catch (Exception e)
            {
                Application.Current.Trace("Unable to select alarm from instance id " + instanceId, e);
            }
        }

        private async Task UnselectAllAlarms()
        {
            // Clears both flags on every loaded item and the drawer highlight; only the
            // SelectedItems clear needs the semaphore.
            if (_results != null)
            {
                foreach (var alarmSelected in _results)
                {
                    alarmSelected.IsMultiSelected = false;
                    alarmSelected.IsSelected = false;
                }
            }
            if (_previouslySelectedAlarmItem != null)
            {
                _previouslySelectedAlarmItem.IsSelected = false;
            }

            await _selectedAlarmsSemaphore.WaitAsync();
            try
            {
                SelectedItems?.Clear();
            }
            finally
            {
                _selectedAlarmsSemaphore.Release();
            }
        }

        private void SubscribeDrawer()
        {
            if (Drawer != null)
            {
                Drawer.DrawerHidden += OnDrawerHidden;
            }
        }

        private void UnsubscribeDrawer()
        {
            if (Drawer != null)
            {
                Drawer.DrawerHidden -= OnDrawerHidden;
            }
        }

        public override void OnConnected(ConnectionInfo info)
        {
            base.OnConnected(info);

            // Reloads the whole list after each reconnection.
            this.Refresh();
        }

        private bool OnRefreshCanExecute() => !this.IsBusy;

        private void OnRefreshExecute()
        {
            Refresh();
        }

        private bool OnCommandToggleMultiSelectCanExecute() => (CanAcknowledgeAlarms || IsMultiSelectMode) && !IsAcknowledgingAlarms;

        private void OnCommandToggleMultiSelectExecute()
        {
            // Entering or leaving the mode both hide the drawer and clear any selection, so no
            // highlight or selected item carries over between modes.
            IsMultiSelectMode = !IsMultiSelectMode;
            HideDrawer();
            UnselectAllAlarms().FireAndForget();
        }

        /// <summary>
        /// On Acknowledge all selected items command can execute
        /// </summary>
        /// <returns>True when no acknowledgement is in progress.</returns>
        private bool OnAcknowledgeAllCommandCanExecute()
        {
            return !IsAcknowledgingAlarms;
        }

        /// <summary>
        /// Fires when then Acknowledge all command executes
        /// </summary>
        private void OnAcknowledgeAllCommandExecute()
        {
            // The dialog is started on the main thread and its task is not awaited.
            global::Xamarin.Forms.Device.BeginInvokeOnMainThread(()
                => ShowAcknowledgeAllDialogAsync().FireAndForget());
        }

        /// <summary>
        /// Show the acknowledge all dialog
        /// </summary>
        /// <returns></returns>
        private async Task ShowAcknowledgeAllDialogAsync()
        {
            bool hasSelection = false;
            // The semaphore is held across the dialog await, so taps that toggle selection wait
            // until the user answers.
            await _selectedAlarmsSemaphore.WaitAsync();
            try
            {
                if (SelectedItems != null)
                {
                    var dialogTask = await _pageDialogService?.DisplayAlertAsync(ResourcesProvider.GetString("STE_LABEL_REQUEST_ACK_ALL"), string.Empty,
                                                                            ResourcesProvider.GetString("Str_Acknowledge"), ResourcesProvider.GetString("STR_CANCEL"));
                    if (dialogTask)
                    {
                        // Any manual selection is replaced by every loaded item that can be
                        // acknowledged.
                        SelectedItems.Clear();
                        var collectionAcknowledgeAllAlarm = _results.Where(alarm => alarm.CanAcknowledge);
                        foreach (var alarm in collectionAcknowledgeAllAlarm)
                        {
                            SelectedItems.Add(alarm);
                        }
                        hasSelection = SelectedItems.Any();
                    }
                    else
                    {
                        global::Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_REQUEST_CANCELLED"));
                        });
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Exception trying to show acknowledge all dialog : " + e.Message, e);
            }
            finally
            {
                _selectedAlarmsSemaphore.Release();
            }
            // Runs only after the release, because the acknowledge handler waits on the same
            // non-reentrant semaphore and would block forever if called while it was held.
            if (hasSelection)
            {
                AcknowledgeSelectionCommand.Execute();
            }
        }

        /// <summary>
        /// On Acknowledge alarms command can execute
        /// </summary>
        /// <returns>True when no acknowledgement is in progress.</returns>
        private bool OnAcknowledgeSelectedItemsCommandCanExecute()
        {
            return !IsAcknowledgingAlarms;
        }

        /// <summary>
        /// Fires when then Acknowledge command executes
        /// </summary>
        private async void OnAcknowledgeSelectedItemsCommandExecute()
        {
            // The handler is async void, so every failure after the snapshot is caught here. The
            // snapshot is taken under the lock because UnselectAllAlarms clears SelectedItems
            // before the acknowledgements run.
            await _selectedAlarmsSemaphore.WaitAsync();
            List<AlarmItem> selectedItemsCopy;
            try
            {
                selectedItemsCopy = this.SelectedItems?.ToList() ?? new List<AlarmItem>();
            }
            finally
            {
                _selectedAlarmsSemaphore.Release();
            }
            try
            {

                if (selectedItemsCopy.Any())
                {
                    // Setting the flag disables the acknowledge and toggle commands until the
                    // requests finish; the selection is cleared first so the acknowledgements work
                    // only from the copy.
                    IsAcknowledgingAlarms = true;
                    await UnselectAllAlarms();
                    await AcknowledgeAlarmsAsync(selectedItemsCopy);
                    IsAcknowledgingAlarms = false;
                    // Reload all the alarms
                    await RefreshAsync();
                    // After the reload, multi-select is left if nothing acknowledgeable remains.
                    DeactiveMultiSelectModeIfEmptyOrNoPrivilege();
                }
                else
                {
                    global::Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        this._toastService.DisplayLongToast(ResourcesProvider.GetString("STR_SELECTION_REQUIRED"));
                    });
                }
            }
            catch (Exception e)
            {
                IsAcknowledgingAlarms = false;
                Application.Current.Trace("Error occured while acknowledge alarms", e);
            }
        }

        private async void OnFilterCommandExecute()
        {
            try
            {
                //Add query filter
                var userAlarms = await GetUserAlarmsAsync();
                // The filter page receives all of the user's alarm ids and the current filter.
                var pageParameters = new Pages.AlarmReportFilter.Parameters(userAlarms.Select(alarm => alarm.Id).ToList(), _alarmsReportFilter);
                var filterResult = await NavigationService.NavigateAsyncWithResult<AlarmsReportFilter>(Lantedor.Mobile.Interfaces.Pages.Navigation.Id + "/" + Pages.AlarmReportFilter.Id, pageParameters);
                // Only a result that is not Equal to the current filter is applied: it is copied
                // into the existing filter, its alarm ids are saved in session data, its
                // active-only flag is saved in persistent settings, and the list is then
                // refreshed.
                if (!_alarmsReportFilter.Equals(filterResult.Result))
                {
                    _alarmsReportFilter.Copy(filterResult.Result);
                    _sessionData.Save(FilterAlarmsId, _alarmsReportFilter.Alarms);
                    _persistentSettingsService.ShowActiveAlarmsOnly = filterResult.Result.ShowActiveOnly;
                    this.RefreshCommand.Execute();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening alarm filter", e, this);

                Device.BeginInvokeOnMainThread(() =>
                {
                    this._toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
                });
            }
        }

        private async void OnSelectCommandExecute(IAlarmInstance alarmInstance)
        {
            try
            {
                // In single mode the tap opens the drawer; in multi-select mode it toggles
                // selection, and only items that can be acknowledged react.
                var showAlarmInstance = !IsMultiSelectMode;

                if (showAlarmInstance)
                {
                    // The drawer request is not awaited; its failures are traced.
                    Drawer.SetRequestedAsync(new List<object> { alarmInstance }, AlarmReportPageDescriptor.Id).OnException(ex => Application.Current.Trace("Unable to display an alarm in the drawer", ex)).FireAndForget();
                }

                if (alarmInstance is AlarmItem alarmItem)
                {
                    if (showAlarmInstance)
                    {
                        alarmItem.IsSelected = true;

                        // Unhighlighting the previous item keeps at most one item highlighted.
                        if (_previouslySelectedAlarmItem != alarmItem)
                        {
                            if (_previouslySelectedAlarmItem != null)
                            {
                                _previouslySelectedAlarmItem.IsSelected = false;
                            }

                            _previouslySelectedAlarmItem = alarmItem;
                        }
                    }
                    else if (alarmItem.CanAcknowledge)
                    {
                        await _selectedAlarmsSemaphore.WaitAsync();
                        try
                        {
                            if (SelectedItems != null)
                            {
                                // The item's flag and its membership in SelectedItems are changed
                                // together under the lock so they stay in step.
                                alarmItem.IsMultiSelected = !alarmItem.IsMultiSelected;

                                if (alarmItem.IsMultiSelected)
                                {
                                    SelectedItems.Add(alarmItem);
                                }
                                else
                                {
                                    SelectedItems.Remove(alarmItem);
                                }
                            }
                        }
                        finally
                        {
                            _selectedAlarmsSemaphore.Release();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Alarm selection failed", ex);
            }
        }

        private void OnDoneCommandExecute()
        {
            // DirectNavigation is passed through to the back navigation.
            NavigationService.GoBackAsync(null, DirectNavigation);
        }

        private void OnDrawerChanged()
        {
            SubscribeDrawer();
        }

        private void OnDrawerHidden(object sender, DrawerHiddenEventArgs args)
        {
            // Hiding the drawer clears the highlight; when the drawer asks for an update, only
            // that one item is re-fetched and replaced.
            var alarmItem = _previouslySelectedAlarmItem;

            if (alarmItem != null)
            {
                alarmItem.IsSelected = false;

                if (args.UpdateRequested)
                {
                    Refresh(alarmItem);
                }
            }
        }

        protected override void Destroy(bool destroying)
        {
            try
            {
                // The drawer handler is detached and the cache disposed only when destroying,
                // while the finally block makes sure base.Destroy always runs.
                if (destroying)
                {
                    UnsubscribeDrawer();
                    _entityCache?.Dispose();
                    _entityCache = null;
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
    }
}
