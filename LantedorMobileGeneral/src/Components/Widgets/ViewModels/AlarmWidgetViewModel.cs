/*
 * Lets the user trigger an alarm entity by hand. SetManagedItem resolves the entity from the
 * managed item and sets the header to its name. It sets CanTrigger from a check of the same
 * privilege the class attribute declares. The trigger command then calls TriggerAsync and reports
 * the outcome with a toast and a trace.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Attributes;
using Xamarin.Forms;
using Lantedor.Resources;

namespace Lantedor.Mobile.General.Components.Widgets.ViewModels
{
    [PrivilegeUsage("{0f106d44-3718-4562-bc02-d8ccfcc53ed4}")]
    public class AlarmWidgetViewModel : WidgetViewModel
    {

        /// <summary>
        /// Set by SetManagedItem and read by the trigger command, which does nothing while it is
        /// null.
        /// </summary>
        private AlarmEntity _alarm;
        private readonly IToastMessageService _toastService;
        private bool _canTrigger;

        public ActionCommand TriggerCommand { get; private set; }

        public bool CanTrigger
        {
            get => _canTrigger;
            set => SetProperty(ref _canTrigger, value);
        }

        public override bool SupportCustomAction { get; } = true;

        public AlarmWidgetViewModel(
            IWorkspaceSecurityCenterClient scClient,
            IToastMessageService toastService,
            IPageDialogService pageDialogService, IExternalModuleActionService externalModuleActionService) :
            base(scClient, pageDialogService, externalModuleActionService)
        {
            _toastService = toastService;
            _commands.Add(TriggerCommand = new ActionCommand(OnCommandTriggerAlarmExecuted, OnCommandTriggerAlarmCanExecute));
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {

            _alarm = await ExtractEntityAsync<AlarmEntity>(managedItem);
            // When extraction fails, Header and CanTrigger keep their previous values.
            if (_alarm != null)
            {
                Header = _alarm?.Name;
                CanTrigger = await _alarm?.HasPrivilegesAsync(new List<Guid> { new Guid("{0f106d44-3718-4562-bc02-d8ccfcc53ed4}") });
            }

            // isCompact is not passed on, so the base receives its default.
            await base.SetManagedItem(managedItem, entitiesPrivileges);
        }

        private bool OnCommandTriggerAlarmCanExecute()
        {
            // The command is never disabled here, because CanTrigger is a separate property that
            // this method does not consult.
            return true;
        }

        private async void OnCommandTriggerAlarmExecuted()
        {
            if (_alarm != null)
            {
                // trigger alarm
                try
                {
                    var alarmInstanceId = await _alarm.TriggerAsync();
                    // TriggerAsync returns the new instance ID, with -1 meaning failure. Any other
                    // value closes the widget and confirms with a short toast.
                    if (alarmInstanceId != -1)
                    {
                        OnCloseRequested(true);
                        _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_MESSAGE_ALARM_TRIGGERED"));
                        Application.Current.Trace(TraceLevels.Information, "Alarm triggered", $"Alarm: {_alarm.Name} ({alarmInstanceId}) - {_alarm.Id}");
                    }
                    else
                    {
                        _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
                    }
                }
                catch (Exception ex)
                {
                    // A thrown call shows the same error toast as a -1 result and is also traced
                    // as an error.
                    Application.Current.Trace(TraceLevels.Error, $"Unable to trigger alarm {_alarm.Name}", ex: ex);
                    _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
                }
            }
        }
    }
}
