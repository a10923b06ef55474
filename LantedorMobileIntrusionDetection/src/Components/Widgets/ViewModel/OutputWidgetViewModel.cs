/*
 * Drives a widget for one intrusion output device: it holds the device wrapper passed to
 * SetManagedItem, exposes its state and output behaviors for binding, and lets the user trigger a
 * behavior. SetManagedItem must run first, because it stores the wrapper that OutputStateId, the
 * trigger and unsubscription read, and it registers the device with the state change notifier.
 * Triggering sets IsBusy, which disables the command until the trigger finishes or a state change
 * notification arrives. Destroy detaches from the notifier without waiting for it.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using Lantedor.Workspace.RestWrappers.Entities;
using Lantedor.Workspace.RestWrappers.Enumerations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel
{
    /// <summary>
    /// HasTriggerPrivilege checks the first privilege GUID listed here.
    /// </summary>
    [PrivilegeUsage(new[] { "{1e86af99-963d-410e-9307-8a04fd3222af}", "{2e01687e-8049-4ca5-9c17-947a8da71abe}" })]
    public sealed class OutputWidgetViewModel : WidgetViewModel
    {
        private readonly IIntrusionEntityStateChangeNotifier _intrusionEntityStateChangeNotifier;
        private readonly IToastMessageService _toastService;

        // How long, in milliseconds, a successful trigger keeps IsBusy set, unless a state change
        // notification clears it sooner.
        private const int actionTimeoutMs = 5000;

        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                SetProperty(ref _isBusy, value);
                // IsTriggerCommandEnabled is derived from IsBusy, so bindings on it are told to
                // refresh whenever IsBusy is set.
                RaisePropertyChanged(nameof(IsTriggerCommandEnabled));
            }
        }

        public override bool IsFullScreenSupported => true;
        public override bool SupportCustomAction { get; } = true;

        private IntrusionOutputDeviceEntityWrapper _outputWrapper;

        // Parses the wrapper's string state into the enum, and an unrecognized string yields 0.
        public OutputStateId OutputStateId => Enum.TryParse(_outputWrapper.OutputState, out OutputStateId state) ? state : 0;

        // Checked against the signed-in identity's granted privileges on every read rather than
        // stored.
        public bool HasTriggerPrivilege => WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{1e86af99-963d-410e-9307-8a04fd3222af}"));

        public bool IsTriggerCommandEnabled => HasTriggerPrivilege && !IsBusy;

        public ObservableCollection<OutputBehavior> OutputBehaviors => _outputWrapper?.OutputBehaviors;

        // One more than the number of behaviors, so three behaviors give 4. If the wrapper or its
        // list is null, the lifted addition gives null and the result is 1.
        public int BehaviorCount => _outputWrapper?.OutputBehaviors?.Count + 1 ?? 1;

        public ICommand TriggerOutputCommand { get; }

        public OutputWidgetViewModel(IWorkspaceSecurityCenterClient scClient,
                                     IPageDialogService pageDialogService,
                                     IToastMessageService toastService,
                                     IExternalModuleActionService externalModuleActionService,
                                     IIntrusionEntityStateChangeNotifier intrusionEntityStateChangeNotifier)
                                     : base(scClient, pageDialogService, externalModuleActionService)
        {
            _intrusionEntityStateChangeNotifier = intrusionEntityStateChangeNotifier;
            _toastService = toastService;

            // The command can run only while IsBusy is false, so a second tap during a trigger is
            // refused.
            TriggerOutputCommand = new ActionCommand<OutputBehavior>(async (behavior) => await ExecuteTriggerOutput(behavior),
                                                                     (_) => !IsBusy);
            _commands.Add(TriggerOutputCommand);
        }

        #region Commands

        // IsBusy stays true from the request until the finally block. A non-OK or null response is
        // thrown and turned into a toast, while success first waits actionTimeoutMs. Every
        // exception is caught here, so callers never see a failure.
        private async Task ExecuteTriggerOutput(OutputBehavior outputBehavior)
        {
            try
            {
                IsBusy = true;
                var response = await _outputWrapper.TriggerOutputAsync(outputBehavior.OutputBehaviorId);
                if (response?.StatusCode != HttpStatusCode.OK)
                {
                    throw new HttpRequestException($"Error executing command {outputBehavior.Name}. (Status Code: {response?.StatusCode})");
                }

                await Task.Delay(actionTimeoutMs);
                return;
            }
            catch (Exception)
            {
                _toastService?.DisplayShortToast($"{ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION")} {outputBehavior.Name}");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Event Subscription

        private async Task SubscribeToSecurityCenterClientAsync(IOutputDeviceEntity outputDeviceEntity)
        {
            // Registers the device with the notifier before attaching the handler.
            await _intrusionEntityStateChangeNotifier.ListenToAsync(new List<IEntity>() { outputDeviceEntity });

            _intrusionEntityStateChangeNotifier.MeaningfulEntityStateChanged += OnMeaningfulEntityStateChanged;
        }

        // When the event reports an OutputState change and carries an output device wrapper,
        // copies only the new state onto the held wrapper and raises OutputStateId so bindings
        // read it again.
        private void OnMeaningfulEntityStateChanged(object sender, MeaningfulEntityStateChangeEventArgs e)
        {
            // We need to listen only for out output wrapper state update
            if (e.ChangedProperties.Contains(nameof(IntrusionOutputDeviceEntityWrapper.OutputState)) && e.Entity is IntrusionOutputDeviceEntityWrapper outputEntityUpdatedWrapper)
            {
                _outputWrapper.OutputState = outputEntityUpdatedWrapper.OutputState;
                RaisePropertyChanged(nameof(OutputStateId));
            }

            // Clears IsBusy on every notification received, so a trigger's busy period can end
            // before actionTimeoutMs has elapsed.
            IsBusy = false;
        }

        private async Task UnsubscribeFromSecurityCenterClientAsync(IOutputDeviceEntity outputDeviceEntity)
        {
            await _intrusionEntityStateChangeNotifier.StopListeningToAsync(_outputWrapper.Id);
            _intrusionEntityStateChangeNotifier.MeaningfulEntityStateChanged -= OnMeaningfulEntityStateChanged;
        }
        #endregion

        #region WidgetViewModel

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            // A managed item of another type throws here, and a null item leaves the wrapper null
            // and the header empty.
            _outputWrapper = (IntrusionOutputDeviceEntityWrapper)managedItem;
            Header = _outputWrapper?.Name ?? string.Empty;

            await SubscribeToSecurityCenterClientAsync(_outputWrapper);
            // The base call always gets false for isCompact, whatever the caller passed.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        protected override void Destroy(bool destroying)
        {
            // Unsubscribing is not awaited, so base cleanup goes ahead before the notifier has
            // stopped listening.
            if (_outputWrapper != null) UnsubscribeFromSecurityCenterClientAsync(_outputWrapper).FireAndForget();

            base.Destroy(destroying);
        }

        #endregion
    }
}
