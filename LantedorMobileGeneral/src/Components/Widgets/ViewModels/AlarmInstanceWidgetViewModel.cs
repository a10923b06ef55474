/*
 * Presents one alarm instance, or the first of a sequence, with its name, trigger time and source,
 * and offers acknowledge, the alternate acknowledge and investigate. SetManagedItem fills the
 * header texts and decides CanDoActions from the instance state and a privilege on the alarm
 * entity. SingleInstance also controls whether the drawer may slide. The commands run through
 * AckAsync and InvestigateAsync, which call the alarm manager and treat only an HTTP 200 reply as
 * success. On success they close the widget and show a toast; otherwise they show an error toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Net;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Workspace.Attributes;
using Xamarin.Forms;
using Lantedor.Resources;


namespace Lantedor.Mobile.General.Components.Widgets.ViewModels
{
    public sealed class AlarmInstanceWidgetViewModel : WidgetViewModel
    {
        private readonly IPageDialogService _pageDialogService;
        private readonly IToastMessageService _toastService;
        private readonly ITimeFormatService _timeFormatService;

        private bool _canDoActions;
        private bool _singleInstance;

        public override bool IsFullScreenSupported
        {
            get => true;
        }

        public ExtendedCommand AcknowledgeCommand { get; private set; }

        public ExtendedCommand MoreCommand { get; private set; }

        public IAlarmInstance AlarmInstance { get; private set; }

        public bool CanDoActions
        {
            get => _canDoActions;
            set => SetProperty(ref _canDoActions, value);
        }

        public bool SingleInstance
        {
            get => _singleInstance;
            set => SetProperty(ref _singleInstance, value);
        }

        public override bool SupportCustomAction => true;

        public string TriggerHeader { get; private set; }

        public AlarmInstanceWidgetViewModel(
            IWorkspaceSecurityCenterClient scClient,
            IPageDialogService pageDialogService,
            IToastMessageService toastService,
            ITimeFormatService timeFormatService, IExternalModuleActionService externalModuleActionService)
            : base(scClient, pageDialogService, externalModuleActionService)
        {
            _pageDialogService = pageDialogService;
            _toastService = toastService;
            _timeFormatService = timeFormatService;
            // MoreCommand has no label, and the acknowledge label is given as a resource key.
            _commands.Add(MoreCommand = new ExtendedCommand(null, OnCommandMoreExecute));
            _commands.Add(AcknowledgeCommand = new ExtendedCommand( /*Resource*/"Str_Acknowledge",
                OnCommandAcknowledgeExecute));
        }

        /// <summary>
        /// With several instances, every slide is refused by returning false; only a single
        /// instance defers to the base behaviour.
        /// </summary>
        public override bool PreSlide(DrawerState neededState)
        {
            if (SingleInstance)
            {
                return base.PreSlide(neededState);
            }

            return false;
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges,
            bool isCompact = false)
        {
            var instances = new List<IAlarmInstance>();

            // This default stays when no instance is found, so an empty or unrecognised item still
            // gets a header.
            string header = "Unknown alarm";
            if (managedItem is IAlarmInstance instance)
            {
                instances.Add(instance);
            }

            else if (managedItem is IEnumerable<IAlarmInstance> managedItems)
            {
                instances.AddRange(managedItems);
            }

            AlarmInstance = instances.FirstOrDefault();

            if (AlarmInstance != null)
            {
                header = AlarmInstance.AlarmName;

                // TriggerHeader is written only when an instance exists, so an empty item leaves
                // the previous text in place.
                var triggerTime = _timeFormatService.ToSmartDateTimeString(AlarmInstance.TriggerTime, true, false);
                TriggerHeader = $"{triggerTime} - {AlarmInstance.SourceName}";

                // Not set for an empty item, so a widget reused for one keeps its earlier sliding
                // behaviour.
                SingleInstance = instances.Count == 1;
                var alarmEntity = await EntityCache.GetEntityAsync<AlarmEntity>(AlarmInstance.AlarmId);

                if (alarmEntity != null)
                {
                    var hasPrivilege = await alarmEntity.HasPrivilegesAsync(new List<Guid> { new Guid("{44a227bb-7bda-4719-9969-7703f0056241}") });
                    // Actions are allowed only for an instance not in the Acked state whose alarm
                    // grants the privilege. If the entity lookup fails, CanDoActions keeps its
                    // earlier value.
                    CanDoActions = AlarmInstance.State != "Acked" && hasPrivilege;
                }
            }

            Header = header;

            await base.SetManagedItem(managedItem, entitiesPrivileges, isCompact);
        }

        /// <summary>
        /// The ack flag picks between the acknowledge call and the alternate acknowledge call. Both
        /// end in the same success handling, including the same acknowledged toast.
        /// </summary>
        private async Task AckAsync(bool ack)
        {
            var success = true;
            // This is used only for the log texts and is null when ManagedItem is not a single
            // instance, so the null-conditional reads then print blanks. The REST calls use
            // AlarmInstance instead.
            var alarmInstance = ManagedItem as IAlarmInstance;
            // Ack the alarm
            IRestResponse response = null;
            try
            {
                if (ack)
                {
                    response = await WorkspaceSecurityCenterClient.AlarmManager.AckAlarmAsync(AlarmInstance.AlarmId, AlarmInstance.InstanceId);    
                }
                else
                {
                    response = await WorkspaceSecurityCenterClient.AlarmManager.NackAlarmAsync(AlarmInstance.AlarmId, AlarmInstance.InstanceId);
                }
                
            }
            catch (Exception e)
            {
                Application.Current.Trace($"Unable to acknowledge alarm {alarmInstance?.AlarmName} ({alarmInstance?.InstanceId}) - {alarmInstance?.AlarmId}", e);
            }

            // An exception above leaves response null, so a thrown call and a non-200 reply both
            // end in the error toast.
            if (response == null || response.StatusCode != HttpStatusCode.OK)
            {
                success = false;
            }

            if (success)
            {
                // OnCloseRequested runs before the toast and trace, so the widget closes as soon
                // as the server confirms.
                OnCloseRequested(true);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_MESSAGE_ALARMACKNOWLEDGED"));
                Application.Current.Trace(TraceLevels.Information, "Alarm acknowledged",
                    $"Alarm: {alarmInstance?.AlarmName} ({alarmInstance?.InstanceId}) - {alarmInstance?.AlarmId}");
            }
            else
            {
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        private async Task InvestigateAsync()
        {
            var success = true;

            // Without an instance there are no IDs to send, so nothing happens and no toast is
            // shown.
            if (AlarmInstance == null)
                return;

            IRestResponse response = null;

            try
            {
                response = await WorkspaceSecurityCenterClient.AlarmManager.InvestigateAlarmAsync(AlarmInstance.AlarmId, AlarmInstance.InstanceId);
                
            }
            catch (Exception e)
            {
                Application.Current.Trace(
                    $"Unable to investigate alarm {AlarmInstance?.AlarmName} ({AlarmInstance?.InstanceId}) - {AlarmInstance?.AlarmId}", e);
            }

            if (response == null || response.StatusCode != HttpStatusCode.OK)
            {
                success = false;
            }

            if (success)
            {
                OnCloseRequested(true);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_MESSAGE_ALARMUNDERINVESTIGATION"));
                Application.Current.Trace(TraceLevels.Information, "Alarm being investigated",
                    $"Alarm: {AlarmInstance?.AlarmName} ({AlarmInstance?.InstanceId}) - {AlarmInstance?.AlarmId}");
            }
            else
            {
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        private void OnCommandAcknowledgeExecute()
        {
            // REST errors are caught inside AckAsync, and the task is not awaited, so the command
            // returns at once.
            AckAsync(true)
                .FireAndForget();
        }

        /// <summary>
        /// Because this is async void, the whole body sits in a try block; an exception that
        /// escaped would reach no caller.
        /// </summary>
        private async void OnCommandMoreExecute()
        {
            try
            {
                var investigate = ResourcesProvider.GetString("Str_Investigate");
                var Nack = ResourcesProvider.GetString("Str_AcknowledgeAlternate");

                var actions = new List<string>();

                if (AlarmInstance != null)
                {
                    // Investigate is offered only for an Active instance. The alternate
                    // acknowledge is always offered, even when AlarmInstance is null.
                    if (AlarmInstance.State == "Active")
                    {
                        actions.Add(investigate);
                    }
                }

                actions.Add(Nack);

                // The action sheet has a cancel button and no destructive button, and the chosen
                // title comes back as text.
                var result = await _pageDialogService.DisplayActionSheetAsync(
                    ResourcesProvider.GetString("STR_SELECT_AN_ACTION"),
                    ResourcesProvider.GetString("STR_CANCEL"),
                    null,
                    actions.ToArray()
                );

                // The choice is matched by its localized text, so a cancel matches neither branch
                // and nothing runs.
                if (result == Nack)
                {
                    AckAsync(false)
                        .OnException(e =>
                        {
                            Application.Current.Trace(
                                "An exception has occurred while acknowledging alarm",
                                e);

                        }).FireAndForget();
                }

                if (result == investigate)
                {
                    InvestigateAsync()
                        .OnException(e =>
                        {
                            Application.Current.Trace(
                                "An exception has occurred while investigating alarm",
                                e);
                        }).FireAndForget();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while showing more active alarms",
                    e);
            }
        }
    }
}
