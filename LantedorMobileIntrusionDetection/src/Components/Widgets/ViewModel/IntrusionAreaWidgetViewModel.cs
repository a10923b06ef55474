/*
 * Runs a dashboard widget for one intrusion area. It wraps the area entity, loads the area's input
 * devices, and offers arm, disarm, acknowledge, silence and trigger commands, each gated by a
 * privilege and a busy flag. SetManagedItem must run first: it builds the wrapper, fills
 * InputDevices, subscribes to state-change notifications and builds the command list. Each
 * notification copies the changed arming or alarm state into the wrapper and rebuilds the
 * commands. The first executable command becomes PrimaryAction and the others go to
 * SecondaryActions. Requests are sent without awaiting, and the widget stays busy until a
 * notification arrives or the delay ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.Model.IntrusionAreaEntity;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using Lantedor.Workspace.RestWrappers.Entities;
using Lantedor.Workspace.RestWrappers.Enumerations;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using IPageDialogService = Lantedor.Mobile.Core.Services.IPageDialogService;
using INavigationService = Lantedor.Mobile.Core.Services.INavigationService;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel
{
    /// <summary>
    /// Declares the six privilege identifiers the widget relies on, taken from the constants below.
    /// </summary>
    [PrivilegeUsage(ViewIntrusionAreaPrivilege,
        ArmAreaPrivilege,
        DisarmAreaPrivilege,
        TriggerAlarmPrivilege,
        AcknowledgeAlarmPrivilege,
        SilenceAlarmPrivilege)]
    public sealed class IntrusionAreaWidgetViewModel : WidgetViewModel
    {
        /// <summary>
        /// GUID strings; the CanExecute methods parse them with new Guid and pass them to
        /// HasPrivilegesAsync.
        /// </summary>
        private const string ViewIntrusionAreaPrivilege = "{29bc30eb-34d0-45d5-a00f-82384a89f8b3}";
        private const string ArmAreaPrivilege = "{D2EF70FF-0708-4572-B0A6-5DF91AC07E85}";
        private const string DisarmAreaPrivilege = "{C92A01D5-17D6-4112-B7FA-339A1AD3EB7E}";
        private const string TriggerAlarmPrivilege = "{d9ae66a3-ea94-408c-9434-c61db6088433}";
        private const string AcknowledgeAlarmPrivilege = "{81b04e90-6797-466f-a267-ce08c7959f97}";
        private const string SilenceAlarmPrivilege = "{5ab0955f-19f9-404f-9215-9d5e0dedb3fd}";

        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;

        /// <summary>
        /// Raises MeaningfulEntityStateChanged. The handler is attached in
        /// SubscribeToSCFieldChangedAsync and removed in UnsubscribeFromSCFieldChangedHandlerAsync.
        /// </summary>
        private readonly IIntrusionEntityStateChangeNotifier _intrusionEntityStateChangeNotifier;

        /// <summary>
        /// Milliseconds each Execute method waits before clearing IsBusy, so 5000 gives a
        /// five-second busy period.
        /// </summary>
        private const int actionTimeout = 5000;

        /// <summary>
        /// Stays null until SetManagedItem assigns it. ArmingStateId, AlarmStateId, IsAreaArmed and
        /// most CanExecute methods dereference it directly, so they depend on that call having run.
        /// </summary>
        private IntrusionAreaEntityWrapper _intrusionAreaWrapper;
        private ExtendedCommand _primaryAction;
        private ObservableCollection<IntrusionInputDeviceEntityWrapper> _inputDevices = new ObservableCollection<IntrusionInputDeviceEntityWrapper>();

        public override bool IsFullScreenSupported  => true; 

        public ObservableCollection<IntrusionInputDeviceEntityWrapper> InputDevices
        {
            get => _inputDevices;
            set => SetProperty(ref _inputDevices, value);
        }

        public ArmingStateId ArmingStateId => _intrusionAreaWrapper.ArmingStateId;
        public AlarmStateId AlarmStateId => _intrusionAreaWrapper.AlarmStateId;

        /// <summary>
        /// Arming, which is still in progress, counts as armed; Disarming does not.
        /// </summary>
        public bool IsAreaArmed =>
            _intrusionAreaWrapper.ArmingStateId == ArmingStateId.FullyArmed ||
            _intrusionAreaWrapper.ArmingStateId == ArmingStateId.PartiallyArmed ||
            _intrusionAreaWrapper.ArmingStateId == ArmingStateId.Arming;

        /// <summary>
        /// True only when an area is set, it is in alarm, and the user holds the silence privilege;
        /// the privilege check is waited on synchronously through Result.
        /// </summary>
        public bool IsAreaSilenceable => _intrusionAreaWrapper != null && _intrusionAreaWrapper.IsInAlarm && 
                                         _intrusionAreaWrapper.HasPrivilegesAsync(new List<Guid>() { new Guid(SilenceAlarmPrivilege) }).Result;

        public bool IsAreaAlarmSilenced => _intrusionAreaWrapper?.IsAreaAlarmSilenced ?? false;

        /// <summary>
        /// Returns " | " only when the alarm state converts to non-empty text, so the header shows
        /// a separator only when there is alarm text after it.
        /// </summary>
        public string HeaderContentSeparator => string.IsNullOrEmpty(_intrusionAreaWrapper?.AlarmStateId.ToText()) ? string.Empty : " | ";

        public override bool SupportCustomAction { get; } = true;

        public ExtendedCommand PrimaryAction
        {
            get => _primaryAction;
            // CanExecutePrimaryAction is derived from this command, so bindings to it are told to
            // refresh as well.
            set
            {
                SetProperty(ref _primaryAction, value);
                RaisePropertyChanged(nameof(CanExecutePrimaryAction));
            }
        }

        /// <summary>
        /// A null PrimaryAction, which occurs when no command could execute, yields false.
        /// </summary>
        public bool CanExecutePrimaryAction => ((DelegateCommand) PrimaryAction)?.CanExecute() ?? false;

        public ExtendedCommand DisarmAreaCommand { get; }
        public ExtendedCommand ArmAreaCommand { get; }

        public ExtendedCommand AcknowledgeAlarmCommand { get; }
        public ExtendedCommand SilenceAlarmCommand { get; }
        public ExtendedCommand TriggerAlarmCommand { get; }

        public ExtendedCommand MoreCommand { get; }

        public IntrusionAreaWidgetViewModel(IWorkspaceSecurityCenterClient scClient,
                                            INavigationService navigationService,
                                            IPageDialogService pageDialogService,
                                            IToastMessageService toastService,
                                            IExternalModuleActionService externalModuleActionService,
                                            IIntrusionEntityStateChangeNotifier intrusionEntityStateChangeNotifier)
            : base(scClient, pageDialogService, externalModuleActionService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _toastService = toastService;
            _intrusionEntityStateChangeNotifier = intrusionEntityStateChangeNotifier;

            // Each command pairs an execute method with its CanExecute method. ExecuteMoreCommand
            // both lists and matches the commands by their ToString text.
            ArmAreaCommand = new ExtendedCommand("STE_BUTTON_ARM", ExecuteArmAreaCommand, CanExecuteArmAreaCommand) { Icon = Icons.Lock };
            DisarmAreaCommand = new ExtendedCommand("STE_BUTTON_DISARM", ExecuteDisarmAreaCommand, CanExecuteDisarmAreaCommand) { Icon = Icons.Unlock };
            SilenceAlarmCommand = new ExtendedCommand("STE_BUTTON_SILENCE", ExecuteSilenceAlarmCommand, CanExecuteSilenceAlarmCommand) { Icon = Icons.VolumeMute };
            AcknowledgeAlarmCommand = new ExtendedCommand("STE_BUTTON_ACKNOWLEDGE", ExecuteAcknowledgeCommand, CanExecuteAcknowledgeCommand) { Icon = Icons.Ack };
            TriggerAlarmCommand = new ExtendedCommand("STE_BUTTON_TRIGGER_ALARM", ExecuteTriggerAlarmCommand, CanExecuteTriggerAlarmCommand) { Icon = Icons.Alarm };
            // Has no CanExecute predicate, so the action sheet can always be opened.
            MoreCommand = new ExtendedCommand(null, async () => await ExecuteMoreCommand());
        }

        /// <summary>
        /// Registers the area with the notifier first, then attaches the handler. Each call
        /// attaches one more handler.
        /// </summary>
        private async Task SubscribeToSCFieldChangedAsync(IIntrusionAreaEntity intrusionAreaEntity)
        {
            await _intrusionEntityStateChangeNotifier.ListenToAsync(new List<IIntrusionAreaEntity> { intrusionAreaEntity });
            _intrusionEntityStateChangeNotifier.MeaningfulEntityStateChanged += OnMeaningfulEntityStateChanged;
        }

        private void OnMeaningfulEntityStateChanged(object sender, MeaningfulEntityStateChangeEventArgs e)
        {
            try
            {
                // A changed entity that is not an intrusion area skips both copies. ArmingStateId
                // and AlarmStateId are still raised and the command list is still rebuilt.
                if (e.Entity is IIntrusionAreaEntity entity)
                {
                    // Property names are matched as plain strings against ChangedProperties; the
                    // new value is copied into the wrapper so derived properties read current
                    // state.
                    if (e.ChangedProperties.Contains("ArmingState"))
                    {
                        _intrusionAreaWrapper.ArmingState = entity.ArmingState;
                        RaisePropertyChanged(nameof(IsAreaArmed));
                    }

                    if (e.ChangedProperties.Contains("AlarmState"))
                    {
                        _intrusionAreaWrapper.AlarmState = entity.AlarmState;

                        RaisePropertyChanged(nameof(IsAreaArmed));
                        // The header separator depends on alarm-state text, so it is refreshed
                        // with the alarm state.
                        RaisePropertyChanged(nameof(HeaderContentSeparator));
                        RaisePropertyChanged(nameof(IsAreaAlarmSilenced));
                    }
                }

                RaisePropertyChanged(nameof(ArmingStateId));
                RaisePropertyChanged(nameof(AlarmStateId));
                OnAreaStateChanged();
            }
            finally
            {
                // Runs even if the update throws. Any notification therefore ends the busy period
                // started by an Execute method, often before the five-second delay does.
                IsBusy = false;
            }
        }

        /// <summary>
        /// The order of commands added here decides the primary action. Example: the alarm state is
        /// Normal, the widget is not busy, and the user has the arm privilege but not the
        /// acknowledge privilege. Acknowledge is skipped, Arm becomes primary, and Acknowledge,
        /// Disarm and Silence go to SecondaryActions, executable or not.
        /// </summary>
        private void OnAreaStateChanged()
        {
            _commands.Clear();
            SecondaryActions.Clear();

            switch (_intrusionAreaWrapper.AlarmStateId)
            {
                case AlarmStateId.Normal:
                case AlarmStateId.Trouble:
                    _commands.AddRange(AcknowledgeAlarmCommand, ArmAreaCommand, DisarmAreaCommand, SilenceAlarmCommand);
                    break;
                case AlarmStateId.Verified:
                case AlarmStateId.Unverified:
                    _commands.AddRange(AcknowledgeAlarmCommand, ArmAreaCommand, DisarmAreaCommand, TriggerAlarmCommand);
                    break;
                // Alarm states other than the four above fall back to the arming state; an arming
                // state not listed here adds no commands, leaving both primary and secondary
                // empty.
                default:
                    switch (_intrusionAreaWrapper.ArmingStateId)
                    {
                        case ArmingStateId.FullyArmed:
                        case ArmingStateId.PartiallyArmed:
                            _commands.AddRange(DisarmAreaCommand, TriggerAlarmCommand);
                            break;
                        case ArmingStateId.Disarmed:
                        case ArmingStateId.Arming:
                        case ArmingStateId.Disarming:
                            _commands.AddRange(TriggerAlarmCommand, ArmAreaCommand, DisarmAreaCommand);
                            break;
                    }
                    break;
            }

            // The lists are cleared and filled on the calling thread, but PrimaryAction and
            // SecondaryActions are set on the UI thread, since notifications may arrive on other
            // threads.
            Device.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(nameof(IsAreaSilenceable));
                // FirstOrDefault gives null when nothing can execute. Except then removes nothing,
                // so every command ends up secondary.
                PrimaryAction = (ExtendedCommand) _commands.FirstOrDefault(command => command.CanExecute(null));
                SecondaryActions.AddRange(_commands.Cast<ExtendedCommand>().Except(new [] {PrimaryAction}), NotifyCollectionChangedAction.Add);
            });
        }

        /// <summary>
        /// Sends a forced, master-scope, instant arm request without awaiting it and traces any
        /// failure; IsBusy is cleared once the delay ends.
        /// </summary>
        private async void ExecuteArmAreaCommand()
        {
            IsBusy = true;

            _intrusionAreaWrapper.ArmZoneAsync(new ArmData {Type = "Forced", Scope = "Master", Timing = "Instant"}).OnException(e => Application.Current.Trace("An exception has occurred while disarming intrusion area", e)).FireAndForget();
            await System.Threading.Tasks.Task.Delay(actionTimeout).ContinueWith(task => IsBusy = false);
        }

        /// <summary>
        /// Both the busy flag and the arm privilege must allow the action; the privilege lookup is
        /// waited on synchronously.
        /// </summary>
        private bool CanExecuteArmAreaCommand() => !IsBusy && _intrusionAreaWrapper.HasPrivilegesAsync(new List<Guid>() { new Guid(ArmAreaPrivilege) }).Result;

        private async void ExecuteDisarmAreaCommand()
        {
            IsBusy = true;
            
            _intrusionAreaWrapper.DisarmZoneAsync().OnException(e => Application.Current.Trace("An exception has occurred while disarming intrusion area", e)).FireAndForget();
            await System.Threading.Tasks.Task.Delay(actionTimeout).ContinueWith(task => IsBusy = false);
        }

        private bool CanExecuteDisarmAreaCommand() => !IsBusy && _intrusionAreaWrapper.HasPrivilegesAsync(new List<Guid>() { new Guid(DisarmAreaPrivilege) }).Result;

        private async void ExecuteSilenceAlarmCommand()
        {
            IsBusy = true;
            
            _intrusionAreaWrapper.SilenceIntrusionAlarmAsync().OnException(e => Application.Current.Trace("An exception has occurred while silencing intrusion alarm", e)).FireAndForget();
            await System.Threading.Tasks.Task.Delay(actionTimeout).ContinueWith(task => IsBusy = false);
        }

        /// <summary>
        /// Reuses IsAreaSilenceable, so silencing also requires the area to be in alarm, not just
        /// the privilege.
        /// </summary>
        private bool CanExecuteSilenceAlarmCommand() => !IsBusy && IsAreaSilenceable;

        private async void ExecuteAcknowledgeCommand()
        {
            // Acknowledge and trigger also re-check IsBusy here, so a direct Execute call during a
            // busy period does nothing.
            if(IsBusy) return;
            IsBusy = true;
            
            _intrusionAreaWrapper.AcknowledgeIntrusionAlarmAsync().OnException(e => Application.Current.Trace("An exception has occurred while acknowledging alarm on intrusion area", e)).FireAndForget();
            await System.Threading.Tasks.Task.Delay(actionTimeout).ContinueWith(task => IsBusy = false);
        }

        private bool CanExecuteAcknowledgeCommand() => !IsBusy && _intrusionAreaWrapper.HasPrivilegesAsync(new List<Guid>() { new Guid(AcknowledgeAlarmPrivilege) }).Result;

        private async void ExecuteTriggerAlarmCommand()
        {
            if(IsBusy) return;
            IsBusy = true;
            
            _intrusionAreaWrapper.TriggerIntrusionAlarmAsync().OnException(e => Application.Current.Trace("An exception has occurred while triggering intrusion alarm", e)).FireAndForget();
            await System.Threading.Tasks.Task.Delay(actionTimeout).ContinueWith(task => IsBusy = false);
        }

        private bool CanExecuteTriggerAlarmCommand() => !IsBusy && _intrusionAreaWrapper.HasPrivilegesAsync(new List<Guid>() { new Guid(TriggerAlarmPrivilege) }).Result;
        
        /// <summary>
        /// Offers only the secondary actions that can execute right now, then runs the command
        /// whose text equals the picked entry.
        /// </summary>
        private async Task ExecuteMoreCommand()
        {
            try
            {
                var actions = new List<string>();

                foreach (var secondaryAction in SecondaryActions)
                {
                    if (secondaryAction.CanExecute())
                        actions.Add(secondaryAction.ToString());
                }

                var result = await _pageDialogService.DisplayActionSheetAsync(ResourcesProvider.GetString("STR_SELECT_AN_ACTION"), ResourcesProvider.GetString("STR_CANCEL"), null, actions.ToArray());
                // Searches all of _commands, not only SecondaryActions, and takes the first text
                // match; a result matching no command, such as a cancel, runs nothing.
                var command = _commands.Cast<ExtendedCommand>().Where(x => x.ToString().Equals(result));

                (command.FirstOrDefault())?.Execute();
            }
            catch (Exception e)
            {
                // Failures from the dialog or the chosen command are traced, not rethrown, because
                // this runs behind a command.
                Application.Current.Trace("An error has occurred while showing more active alarms", e);
            }
        }

        /// <summary>
        /// The order matters: the wrapper must exist before devices load and before the
        /// subscription. The base call comes before OnAreaStateChanged, so the commands are built
        /// last.
        /// </summary>
        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            _intrusionAreaWrapper = new IntrusionAreaEntityWrapper((IIntrusionAreaEntity) managedItem);

            // Clearing first keeps a repeated call from piling devices from earlier areas into the
            // list.
            InputDevices.Clear();
            var inputsAsInputDevices = await IntrusionInputDeviceEntities();

            foreach (var intrusionInputDeviceEntity in inputsAsInputDevices)
            {
                InputDevices.Add(new IntrusionInputDeviceEntityWrapper(intrusionInputDeviceEntity));
            }

            RaisePropertyChanged(nameof(HeaderContentSeparator));
            Header = _intrusionAreaWrapper?.Name ?? string.Empty;

            await SubscribeToSCFieldChangedAsync(_intrusionAreaWrapper);
            await base.SetManagedItem(managedItem, entitiesPrivileges);
            OnAreaStateChanged();
        }

        /// <summary>
        /// Fetches the area's input entities, then loads those same IDs as input-device entities.
        /// If either step throws, the error is traced and an empty list is returned.
        /// </summary>
        private async Task<List<IntrusionInputDeviceEntity>> IntrusionInputDeviceEntities()
        {
            var inputsAsInputDevices = new List<IntrusionInputDeviceEntity>();

            try
            {
                var inputsAsEntities = await _intrusionAreaWrapper.GetInputsAsync();
                inputsAsInputDevices = await WorkspaceSecurityCenterClient.GetEntitiesAsync<IntrusionInputDeviceEntity>(inputsAsEntities.Select(x => x.Id));
                return inputsAsInputDevices;
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while fetching input device entities", e);
            }

            return inputsAsInputDevices;
        }

        /// <summary>
        /// Clears the entity cache's detection for this area's ID, then detaches the handler so
        /// later notifications no longer update this widget.
        /// </summary>
        private async Task UnsubscribeFromSCFieldChangedHandlerAsync()
        {
            await EntityCache.ClearAllDetectionAsync(_intrusionAreaWrapper.Id);
            _intrusionEntityStateChangeNotifier.MeaningfulEntityStateChanged -= OnMeaningfulEntityStateChanged;
        }

        /// <summary>
        /// Unsubscribes only when destroying, without awaiting and with errors traced; the base
        /// class is destroyed either way.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                UnsubscribeFromSCFieldChangedHandlerAsync().OnException(ex => Application.Current.Trace("Error while unsubscribing Intrusion Area entities", ex)).FireAndForget();
            }

            base.Destroy(destroying);
        }
    }
}
