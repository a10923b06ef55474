namespace Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels
{
    #region Using directives

    using System;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using static Lantedor.Mobile.AccessControl.Pages.Pages;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Navigation;
    using Lantedor.Mobile.Core.Services;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
    using Lantedor.Resources;
    using Lantedor.Sdk.Rest.Client.Client.Args;
    using Lantedor.Sdk.Rest.Client.Client.Event;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Lantedor.Workspace.Attributes;
    using Xamarin.Forms;

    #endregion Using directives

    /// <summary>
    /// Represents the view model of a door for widgets.
    /// </summary>
    [PrivilegeUsage("{89488826-4ffd-4110-8c6e-e1eaa9f7d95d}",
                    "{6c5daa2a-f973-4f02-91bd-629e01423d00}")]
    public sealed class DoorWidgetViewModel : WidgetViewModel
    {
        /// <summary>
        /// Holds a reference to the source door of the view model.
        /// </summary>
        private DoorEntity _door;
        private IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;
        private readonly IPageDialogService _pageDialogService;
        private bool _preventMaintenanceCommand;
        private Guid _eventFilterId;
        private bool _canOverrideUnlockSchedule;
        private bool _canModifyUnlockSchedule;
        private bool _canMaintenanceMode;
        private bool _canUnlock;
        private bool _isInMaintenanceMode;
        private bool _isMaintenanceRequested;
        private bool _isLocked;
        private Color _lockStatusColor;
        private bool _isScheduleOverriden;
        private bool _isOpened;
        private EventBase _lastEvent;

        /// <inheritdoc />
        public override bool SupportCustomAction { get; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance user has privilege to override door unlock schedule.
        /// </summary>
        /// <value><c>true</c> if this instance can override unlock schedule; otherwise, <c>false</c>.</value>
        public bool CanOverrideUnlockSchedule
        {
            get => _canOverrideUnlockSchedule;
            set => SetProperty(ref _canOverrideUnlockSchedule, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance user has privilege to modify door unlock schedule.
        /// </summary>
        /// <value><c>true</c> if this instance can modify unlock schedule; otherwise, <c>false</c>.</value>
        public bool CanModifyUnlockSchedule
        {
            get => _canModifyUnlockSchedule;
            set => SetProperty(ref _canModifyUnlockSchedule, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance user has privilege to execute maintenance mode action on the door.
        /// </summary>
        /// <value><c>true</c> if this instance can execute maintenance mode action; otherwise, <c>false</c>.</value>
        public bool CanMaintenanceMode
        {
            get => _canMaintenanceMode;
            set => SetProperty(ref _canMaintenanceMode, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance user has privilege to execute unlock action on the door.
        /// </summary>
        /// <value><c>true</c> if this instance can execute unlock action; otherwise, <c>false</c>.</value>
        public bool CanUnlock
        {
            get => _canUnlock;
            set => SetProperty(ref _canUnlock, value);
        }

        /// <inheritdoc />
        public override bool IsFullScreenSupported => true;

        /// <summary>
        /// Gets or sets a value indicating whether the door is in maintenance mode.
        /// </summary>
        public bool IsInMaintenanceMode
        {
            get => _isInMaintenanceMode;
            set => SetProperty(ref _isInMaintenanceMode, value, OnIsInMaintenanceModeChanged);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the maintenance mode option is enabled on the door.
        /// </summary>
        public bool IsMaintenanceRequested
        {
            get => _isMaintenanceRequested;
            set => SetProperty(ref _isMaintenanceRequested, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the door is locked.
        /// </summary>
        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value, OnIsLockedChanged);
        }

        /// <summary>
        /// Gets or sets a value indicating the color of the <see cref="LockStatus"/>.
        /// </summary>
        public Color LockStatusColor
        {
            get => _lockStatusColor;
            set => SetProperty(ref _lockStatusColor, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the door has an overriden unlock schedule.
        /// </summary>
        public bool IsScheduleOverriden
        {
            get => _isScheduleOverriden;
            set => SetProperty(ref _isScheduleOverriden, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the door is opened.
        /// </summary>
        public bool IsOpened
        {
            get => _isOpened;
            set => SetProperty(ref _isOpened, value, OnIsOpenedChanged);
        }

        /// <summary>
        /// Gets a value indicating whether the door is unlocked.
        /// </summary>
        public bool IsUnlocked => !IsLocked;

        /// <summary>
        /// Gets or sets last event received from the door.
        /// </summary>
        public EventBase LastEvent
        {
            get => _lastEvent;
            set => SetProperty(ref _lastEvent, value);
        }

        /// <summary>
        /// Gets a value indicating whether the door is locked or not in human readable format.
        /// </summary>
        public string LockStatus => _isLocked && !IsInMaintenanceMode ? ResourcesProvider.GetString("STR_LOCKED") : ResourcesProvider.GetString("STR_UNLOCKED");

        /// <summary>
        /// Gets a value indicating whether the door is opened or not in human readable format.
        /// </summary>
        public string OpenStatus => _isOpened ? ResourcesProvider.GetString("STR_OPENED") : ResourcesProvider.GetString("STR_CLOSED");

        /// <summary>
        /// Gets the unlock command.
        /// </summary>
        public ActionCommand UnlockCommand { get; private set; }

        /// <summary>
        /// Gets the maintenenace mode command.
        /// </summary>
        public ActionCommand<string> MaintenanceModeCommand { get; private set; }

        /// <summary>
        /// Gets the override unlock schedule command.
        /// </summary>
        public ActionCommand OverrideUnlockScheduleCommand { get; private set; }

        /// <summary>
        /// Gets the view latest activities command.
        /// </summary>
        public ActionCommand ViewLatestActivitiesCommand { get; private set; }

        /// <inheritdoc cref="DoorWidgetViewModel"/>
        /// <param name="scClient">The source sdk <see cref="IWorkspaceSecurityCenterClient"/>.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="toastService">The toast message service.</param>
        /// <param name="pageDialogService">The <see cref="IPageDialogService"/> instance to be used by the <paramref name="pageDialogService"/>.</param>
        /// <param name="externalModuleActionService">The external module action service.</param>
        public DoorWidgetViewModel(IWorkspaceSecurityCenterClient scClient, INavigationService navigationService, IPageDialogService pageDialogService, IToastMessageService toastService, IExternalModuleActionService externalModuleActionService) : base(scClient, pageDialogService, externalModuleActionService)
        {
            _workspaceSecurityCenterClient = scClient;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            _toastService = toastService;

            // The commands go into the base list of commands. The view binds the first three; the
            // door's activities are offered among the widget's actions.
            _commands.Add(UnlockCommand = new ActionCommand(ExecuteUnlockCommand, "", false, true));
            _commands.Add(MaintenanceModeCommand = new ActionCommand<string>(ExecuteMaintenanceModeCommand, "", false, true));
            _commands.Add(OverrideUnlockScheduleCommand = new ActionCommand(ExecuteOverrideUnlockScheduleCommand, "", false, true));
            _commands.Add(ViewLatestActivitiesCommand = new ActionCommand(ExecuteViewLatestActivitiesCommand, "", false, true));
            SecondaryActions.Add(new ExtendedCommand("STE_LABEL_LATEST_ACTIVITY", () => ViewLatestActivitiesCommand.Execute()));
        }

        /// <inheritdoc/>
        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                // Unsubscribing is not awaited during destruction; failures are only traced.
                UnsubscribeFromSecurityCenterClientAsync().OnException(ex => Application.Current.Trace("Error while unsusbcribing Lpr entities", ex));
            }

            base.Destroy(destroying);
        }

        /// <summary>
        /// Refreshes the lock, open and maintenance states from the door.
        /// </summary>
        public void RefreshState()
        {
            try
            {
                if (_door is not null)
                {
                    // While an unlock schedule override is active, the lock state comes from the
                    // override's IsUnlocking flag in UpdateIsScheduleOverridenAsync, not from the
                    // entity. The current value is kept here so a refresh does not undo it.
                    IsLocked = !IsScheduleOverriden ? _door.IsLocked : IsLocked;
                    IsOpened = _door.DoorOpened;
                    IsInMaintenanceMode = _door.MaintenanceModeActive;
                    // Keeps the toggle in step with the actual mode, so the next maintenance
                    // command sees no difference and shows no dialog.
                    IsMaintenanceRequested = IsInMaintenanceMode;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while refreshing door widget", e);
            }
        }

        /// <inheritdoc/>
        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            _door = await ExtractEntityAsync<DoorEntity>(managedItem);
            var header = string.Empty;

            if (_door is not null)
            {
                // Checks if the entities privileges list is not null and if it contains the current door entity, if it does not contain the door entity
                // all privileges should be set to false, if it contains the door entity, each privilege should be set according to the granted privileges
                if (entitiesPrivileges is not null && entitiesPrivileges.ContainsEntity(_door))
                {
                    CanUnlock = entitiesPrivileges.HasGrantedPrivilege(_door, "{6c5daa2a-f973-4f02-91bd-629e01423d00}");
                    // Overriding the schedule needs two privileges on the door at once and is
                    // refused for federated doors whatever privileges are granted.
                    CanOverrideUnlockSchedule = entitiesPrivileges.HasGrantedPrivilege(_door, "{89488826-4ffd-4110-8c6e-e1eaa9f7d95d}") && entitiesPrivileges.HasGrantedPrivilege(_door, "{7d5fbfa3-5b0d-4e1d-b80c-6ef089902793}") && !_door.IsFederated;
                    CanMaintenanceMode = entitiesPrivileges.HasGrantedPrivilege(_door, "{95355180-a73a-4059-9e77-b129a2d37051}");
                }
                else
                {
                    CanUnlock = false;
                    CanOverrideUnlockSchedule = false;
                    CanMaintenanceMode = false;
                }

                // Set unconditionally here; it is lowered again whenever the door enters
                // maintenance mode (see OnIsInMaintenanceModeChanged).
                CanModifyUnlockSchedule = true;
                header = _door.Name;
                // Subscribing is done only after privileges and header are set. A null door
                // unsubscribes instead, so events from a previously managed door stop.
                await UnsubscribeFromSecurityCenterClientAsync();
                await SubscribeToSecurityCenterClientAsync();
            }
            else
            {
                await UnsubscribeFromSecurityCenterClientAsync();
            }

            Header = header;

            await base.SetManagedItem(managedItem, entitiesPrivileges);
        }

        /// <inheritdoc />
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            if (parameters.IsNavigatingBack) RefreshState();
        }

        /// <summary>
        /// When receiving an event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void OnEventReceived(object sender, EventReceivedArgs e)
        {
            // The client raises events for every source, so only events whose source is this door,
            // of entity type "Doors", reach LastEvent.
            if (_door is null || e.Event is null || e.Event.SourceEntityType != "Doors" || e.Event.SourceEntity != _door.Id)
            {
                return;
            }

            LastEvent = e.Event;
        }

        /// <summary>
        /// When <see cref="IsInMaintenanceMode"/> changed.
        /// </summary>
        private void OnIsInMaintenanceModeChanged()
        {
            // LockStatus and the status colour both depend on the maintenance mode, so they are
            // refreshed whenever it changes.
            RaisePropertyChanged(nameof(LockStatus));
            UpdateStatusColor();

            // The unlock schedule cannot be modified while the door is in maintenance mode.
            CanModifyUnlockSchedule = !_isInMaintenanceMode;
            IsMaintenanceRequested = IsInMaintenanceMode;
        }

        /// <summary>
        /// When <see cref="IsLocked"/> changed.
        /// </summary>
        private void OnIsLockedChanged()
        {
            RaisePropertyChanged(nameof(IsUnlocked));
            RaisePropertyChanged(nameof(LockStatus));
            UpdateStatusColor();
        }

        /// <summary>
        /// When <see cref="IsOpened"/> changed.
        /// </summary>
        private void OnIsOpenedChanged()
        {
            RaisePropertyChanged(nameof(OpenStatus));
        }

        #region Commands

        /// <summary>
        /// Executes the view latest activities command.
        /// </summary>
        private async void ExecuteViewLatestActivitiesCommand()
        {
            try
            {
                var parameters = new DoorActivitiesPage.Parameters { Door = _door };
                await _navigationService.NavigateAsync(DoorActivitiesPage.Id, parameters);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating to door activities", e);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        /// <summary>
        /// Executes the override unlock schedule command.
        /// </summary>
        private async void ExecuteOverrideUnlockScheduleCommand()
        {
            try
            {
                // Refreshes state first so the override page is not opened with stale lock and
                // maintenance values.
                RefreshState();
                var parameters = new OverrideDoorSchedule.Parameters {Door = _door};
                await _navigationService.NavigateAsync(OverrideDoorSchedule.Id, parameters);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating to override door schedule", e);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        /// <summary>
        /// Executes the maintenance mode command action.
        /// </summary>
        /// <param name="parameter">The parameters object of the command action.</param>
        private async void ExecuteMaintenanceModeCommand(string parameter)
        {
            // A change pushed from the entity cache sets this flag before updating
            // IsInMaintenanceMode, so the toggle's next command is taken as an echo of that remote
            // change and is swallowed once instead of showing a confirmation dialog. The flag
            // clears itself on that first call.
            if (_preventMaintenanceCommand)
            {
                _preventMaintenanceCommand = false;
                return;
            }

            // Nothing to do when the requested state already matches the entity, which also covers
            // the command firing after the toggle was switched back programmatically.
            if (IsMaintenanceRequested == _door.MaintenanceModeActive)
                return;

            bool result = await _pageDialogService.DisplayAlertAsync(string.Empty, ResourcesProvider.GetString("STR_MESSAGE_AC_SYNCHRONIZATION_ACTION"), ResourcesProvider.GetString("STR_OK"), ResourcesProvider.GetString("STR_CANCEL"));

            // If confirmed, applies the value on the entity, else, simply switches back
            if (result)
            {
                // The entity is changed before the update call so UpdateAsync sends the new value.
                // If the call fails, the code below reverts both the toggle and the entity.
                _door.MaintenanceModeActive = IsMaintenanceRequested;
                try
                {
                    // Only an explicit OK status commits the state. A null response or any other
                    // status falls through to the revert path exactly like a cancelled dialog.
                    if ((await _workspaceSecurityCenterClient.UpdateAsync(_door))?.StatusCode == HttpStatusCode.OK)
                    {
                        IsInMaintenanceMode = IsMaintenanceRequested;
                        Application.Current.Trace("Information", "Changed door maintenance mode", $"Maintenance mode set to {IsMaintenanceRequested} on door {_door.Name} ({_door.Id})");
                        return;
                    }
                }
                catch (Exception e)
                {
                    Application.Current.Trace("Information", $"Error while trying to change maintenance mode on door {_door?.Name} ({_door?.Id})", e, this);
                    _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
                }
            }

            // This is reached on cancel, on a non-OK response and on an exception. Flipping the
            // request back realigns the toggle with the state before the user's tap. The entity is
            // first restored to that value, so it matches what the server still holds.
            if (_door.MaintenanceModeActive != !IsMaintenanceRequested)
                _door.MaintenanceModeActive = !IsMaintenanceRequested;
            IsMaintenanceRequested = !IsMaintenanceRequested;
        }

        /// <summary>
        /// Executes the unlock command action.
        /// </summary>
        private async void ExecuteUnlockCommand()
        {
            try
            {
                if (_door != null)
                {
                    await _door.UnlockAsync();
                    Application.Current.Trace("Information", "Door unlocked", $"Unlocked door {_door.Name} ({_door.Id})");
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Information", $"Error while trying to unlock door {_door?.Name} ({_door?.Id})", e, this);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
            }
        }

        #endregion Commands

        #region Private method

        /// <summary>
        /// Subscribes to door's events.
        /// </summary>
        private async Task SubscribeDoorEventsAsync()
        {
            EventFilter filter = new EventFilter();

            filter.EventTypes.Add("AccessAbsentSupervisor");
            filter.EventTypes.Add("AccessAntipassbackViolation");
            filter.EventTypes.Add("AccessCardAndPINTimeout");
            filter.EventTypes.Add("AccessDeniedByAccessRule");
            filter.EventTypes.Add("AccessEscortNotSupported");
            filter.EventTypes.Add("AccessEscortRequired");
            filter.EventTypes.Add("AccessExpiredCredential");
            filter.EventTypes.Add("AccessGranted");
            filter.EventTypes.Add("AccessInactiveCredential");
            filter.EventTypes.Add("AccessInactivePerson");
            filter.EventTypes.Add("AccessInsufficientPrivileges");
            filter.EventTypes.Add("AccessInvalidPin");
            filter.EventTypes.Add("AccessLostCredential");
            filter.EventTypes.Add("AccessNoAccessRuleAssigned");
            filter.EventTypes.Add("AccessOutOfSchedule");
            filter.EventTypes.Add("AccessRefused");
            filter.EventTypes.Add("AccessSecondCardholderRequired");
            filter.EventTypes.Add("AccessStolenCredential");
            filter.EventTypes.Add("AccessUnassignedCredential");
            filter.EventTypes.Add("AccessUnknownCredential");
            filter.EventTypes.Add("AccessValidCardInactivePIN");
            filter.EventTypes.Add("AccessValidCardInvalidPin");
            filter.EventTypes.Add("DoorClose");
            filter.EventTypes.Add("DoorEntryAssumed");
            filter.EventTypes.Add("DoorEntryDetected");
            filter.EventTypes.Add("DoorForcedOpen");
            filter.EventTypes.Add("DoorLock");
            filter.EventTypes.Add("DoorManuallyUnlocked");
            filter.EventTypes.Add("DoorNoEntryDetected");
            filter.EventTypes.Add("DoorOpen");
            filter.EventTypes.Add("DoorOpenedForTooLong");
            filter.EventTypes.Add("DoorOpenWhileLockSecure");
            filter.EventTypes.Add("DoorPullStationActivated");
            filter.EventTypes.Add("DoorPullStationNormal");
            filter.EventTypes.Add("DoorRexOff");
            filter.EventTypes.Add("DoorRexOn");
            filter.EventTypes.Add("DoorScheduledLock");
            filter.EventTypes.Add("DoorScheduledUnlock");
            filter.EventTypes.Add("DoorSupervisorInAccessRule");
            filter.EventTypes.Add("DoorSupervisorInUnlockingSchedule");
            filter.EventTypes.Add("DoorTamper");
            filter.EventTypes.Add("DoorUnlock");

            _eventFilterId = await WorkspaceSecurityCenterClient.AddFilter(filter);
        }

        /// <summary>
        /// Unsubscribes to door's events.
        /// </summary>
        private async Task UnsubscribeDoorEventsAsync()
        {
            // Guid.Empty means no filter was added, so there is nothing to remove.
            if (_eventFilterId != Guid.Empty)
            {
                await WorkspaceSecurityCenterClient.RemoveFilter(_eventFilterId);
                _eventFilterId = Guid.Empty;
            }
        }

        /// <summary>
        /// Subscribes to door related sdk client events.
        /// </summary>
        private async Task SubscribeToSecurityCenterClientAsync()
        {
            if (_workspaceSecurityCenterClient is null)
            {
                return;
            }

            // The last event is cleared so one from a previously managed door is not shown.
            LastEvent = null;

            _workspaceSecurityCenterClient.EventReceived += OnEventReceived;

            await SubscribeDoorEventsAsync();

            // Each change callback replaces _door with the entity it was given, so later commands
            // act on the cache's current instance.
            await EntityCache.DetectFieldChangeAsync(() => _door.MaintenanceModeActive, (entity, newValue, oldValue) =>
            {
                _door = entity as DoorEntity;
                if (newValue != IsInMaintenanceMode)
                {
                    // Flag is set before assigning the property because the change raises the
                    // binding update that fires MaintenanceModeCommand.
                    _preventMaintenanceCommand = true;
                    IsInMaintenanceMode = newValue;
                }

                return Task.CompletedTask;
            });

            await EntityCache.DetectFieldChangeAsync(() => _door.IsLocked, (entity, newValue, oldValue) =>
            {
                _door = entity as DoorEntity;
                IsLocked = newValue;
                return Task.CompletedTask;
            });

            await EntityCache.DetectFieldChangeAsync(() => _door.DoorOpened, (entity, newValue, oldValue) =>
            {
                _door = entity as DoorEntity;
                IsOpened = newValue;
                return Task.CompletedTask;
            });

            await EntityCache.DetectRelationChangeAsync(() => _door.GetAutoUnlockOverrideAsync(), null, async (entity, oldValue) =>
            {
                await UpdateIsScheduleOverridenAsync(entity as DoorEntity);
            });

            // Initial state is read after the watchers are registered, so a change landing between
            // the two is not lost.
            RefreshState();

            // The override lookup runs without awaiting, and the IsLocked value it sets wins over
            // the plain entity value set by RefreshState.
            UpdateIsScheduleOverridenAsync().FireAndForget();
        }

        /// <summary>
        /// Unsubscribes to door related sdk client events.
        /// </summary>
        private async Task UnsubscribeFromSecurityCenterClientAsync()
        {
            if (_workspaceSecurityCenterClient is not null)
            {
                // CurrentEntity is still the door whose changes are watched, as the base sets it
                // only after a new door's watchers are added.
                if (CurrentEntity is not null)
                    await EntityCache.ClearAllDetectionAsync(CurrentEntity.Id);
                await UnsubscribeDoorEventsAsync();
                _workspaceSecurityCenterClient.EventReceived -= OnEventReceived;
            }
        }

        /// <summary>
        /// Updates <see cref="LockStatusColor"/>.
        /// </summary>
        private void UpdateStatusColor()
        {
            // Maintenance has priority over the lock state for the colour, matching LockStatus.
            if (IsInMaintenanceMode)
            {
                LockStatusColor = (Color)Application.Current.Resources["MaintenanceColor"];
            }
            else if (IsLocked)
            {
                LockStatusColor = (Color)Application.Current.Resources["ForegroundColorSecondary"];
            }
            else if (!IsLocked)
            {
                LockStatusColor = (Color)Application.Current.Resources["SuccessColor"];
            }
        }

        /// <summary>
        /// Updates the <see cref="IsScheduleOverriden"/> boolean of the door.
        /// </summary>
        /// <param name="door">The door for which to update the status.</param>
        private async Task UpdateIsScheduleOverridenAsync(DoorEntity door = null)
        {
            try
            {
                door ??= _door;

                // A null door yields a null override and then a NullReferenceException at
                // door.IsLocked, which the catch below only traces.
                var overrideSchedule = await door?.GetAutoUnlockOverrideAsync();
                if (overrideSchedule is not null)
                {
                    IsScheduleOverriden = true;
                    // With an override active, the door counts as locked unless the override is
                    // unlocking it.
                    IsLocked = !overrideSchedule.IsUnlocking;
                }
                else
                {
                    IsScheduleOverriden = false;
                    IsLocked = door.IsLocked;
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error while updating the override unlock schedule status of the door", ex);
            }
        }

        #endregion Private method
    }
}
