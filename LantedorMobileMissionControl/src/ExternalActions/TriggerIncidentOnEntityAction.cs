/*
 * Adds an incident-triggering action to widgets: when run on a widget view model, it opens the
 * incident-triggering flow for whatever the widget shows. The command wraps Execute. For
 * alarm-instance widgets, Execute takes the alarm's id and name; for other widgets it takes the
 * current entity's id and name. It then awaits the incident trigger service's navigation, while a
 * flag turns away overlapping runs. IsApplicable decides which widgets offer the action, and
 * IsEnable is read from the service once.
 */
namespace Lantedor.Mobile.MissionControl.ExternalActions
{
    using System;
    using System.Threading.Tasks;
    using Lantedor.Enums;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.General.Components.Widgets.ViewModels;
    using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;

    internal class TriggerIncidentOnEntityAction : IExternalModuleAction
    {
        private readonly IIncidentTriggerService _incidentTriggerService;
        /// <summary>
        /// Set before navigation starts and cleared in the finally block, so a second invocation
        /// arriving while navigation is pending returns early.
        /// </summary>
        private bool _isExecuting = false;

        public string DisplayText => "STE_LABEL_TRIGGER_INCIDENT";

        public Icons Icon => Icons.McIncident;

        public bool IsEnable { get; }

        public ActionCommand<object?> Command { get; }

        public TriggerIncidentOnEntityAction(IIncidentTriggerService incidentTriggerService)
        {
            _incidentTriggerService = incidentTriggerService;
            Command = new ActionCommand<object?>(async o => await Execute(o));
            // Captured once at construction, so later changes to the service's CanTriggerIncident
            // are not reflected here.
            IsEnable = _incidentTriggerService.CanTriggerIncident;
        }

        private async Task Execute(object? parameter)
        {
            try
            {
                // A null parameter or any non-widget parameter fails the pattern match and is
                // ignored.
                if (!(parameter is WidgetViewModel widgetViewModel) || _isExecuting)
                    return;
                
                _isExecuting = true; 
                
                // An alarm instance widget identifies the incident location by its alarm's id and
                // name; any other widget falls back to its current entity's id and name.
                var (alarmId, alarmName) = widgetViewModel is AlarmInstanceWidgetViewModel alarmInstanceWidgetViewModel
                    ? (alarmInstanceWidgetViewModel.AlarmInstance.AlarmId, alarmInstanceWidgetViewModel.AlarmInstance.AlarmName)
                    : (widgetViewModel.CurrentEntity.Id, widgetViewModel.CurrentEntity.Name);
                
                // The finally block runs once navigation has completed, so _isExecuting stays set
                // until then.
                await _incidentTriggerService.NavigateToTriggerIncident(new IncidentLocation(alarmId), alarmName);
            }
            catch (Exception e)
            {
                // Failures are only traced, so the command's caller never sees the exception.
                Xamarin.Forms.Application.Current?.Trace("Exception thrown while executing TriggerIncidentOnEntityAction.", e);
            }
            finally
            {
                _isExecuting = false;
            }

            return;
        }

        public bool IsApplicable(object? sender)
        {
            // Only widgets that set SupportCustomAction are offered this action; a null or
            // non-widget sender yields false.
            return sender is WidgetViewModel viewModel && viewModel.SupportCustomAction;
        }
    }
}
