using System;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Pages.ViewModels;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Envelopes;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Components.Notifications
{
    /// <summary>
    /// Envelope for a triggered alarm event; tapping its notification shows the alarm's source and
    /// opens the alarm report page, or updates it if it is already open.
    /// </summary>
    public class AlarmTriggeredEnvelope : EventEnvelope
    {
        /// <summary>
        /// Gets the specifc event.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        AlarmTriggeredEvent SpecificEvent => Event as AlarmTriggeredEvent;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTriggeredEnvelope" /> class.
        /// </summary>
        /// <param name="scClient">The Security Center client service.</param>
        /// <param name="toastService">The toast service.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="notification">The notification.</param>
        /// <param name="alarmEvent">The alarm event.</param>
        public AlarmTriggeredEnvelope(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification,
            AlarmTriggeredEvent alarmEvent)
            : base(scClient, toastService, navigationService, sourceEntity, notification, alarmEvent)
        {
            // Every triggered-alarm notification shows the alarm icon, whatever the source entity.
            Icon = Enums.Icons.Alarm;
        }

        #endregion Constructor

        #region Command Execution

        /// <summary>
        /// Executes the default action. This is called when the notification banner is clicked.
        /// </summary>
        /// <param name="actionContext">The action context.</param>
        protected override void ExecuteDefaultAction(NotificationActionContext actionContext)
        {
            // The banner tap only starts the async display; it returns before navigation finishes,
            // and errors are handled inside.
            OnDisplayAlarmCommandExecute(actionContext);
        }

        /// <summary>
        /// Displays the alarm entity in a specific page
        /// </summary>
        private async void OnDisplayAlarmCommandExecute(NotificationActionContext actionContext)
        {
            // Stays null unless the page on screen is already an alarm report.
            AlarmReportPageViewModel viewModel = null;

            // As an async void method, an exception escaping here would not reach the caller, so
            // failures are traced and shown as a toast.
            try
            {
                // Fallback text kept when there is no source entity.
                SourceName = ResourcesProvider.GetString("STR_UNKNOWN");

                if (SourceEntity != null)
                {
                    // A user entity with no first name keeps this name.
                    SourceName = SourceEntity.Name;

                    //Set the source name for the user entity (the first name, last name should be used)
                    //Because this is a user entity but not a user, the name is empty. We need to set the name
                    //with the first name and last name.
                    if (SourceEntity is UserEntity userEntity)
                    {
                        // With a first name present, the full name is used; for example, "Ann" and
                        // "Lee" give "Ann Lee".
                        SourceName = string.IsNullOrEmpty(userEntity.FirstName)
                            ? userEntity.Name
                            : $"{userEntity.FirstName} {userEntity.LastName}";
                    }
                }

                // Built before the current page is checked, but only passed when a new navigation
                // happens.
                var pageParameters = new Pages.Pages.Alarm.Parameters
                {
                    InstanceId = SpecificEvent.InstanceId,
                    DirectNavigation = actionContext.DirectNavigation
                };

                // An alarm report already on screen is reused rather than a second one being
                // pushed.
                if (Application.Current.GetCurrentPage()?.BindingContext is AlarmReportPageViewModel alarmViewModel)
                {
                    viewModel = alarmViewModel;
                }

                if (viewModel != null)
                {
                    // SpecificEvent is null when Event is not an AlarmTriggeredEvent; the
                    // resulting exception is caught below.
                    await viewModel.ShowInstanceAsync(SpecificEvent.InstanceId);
                }
                else
                {
                    // With no prefix, the alarm page is pushed onto the current navigation stack.
                    var navigationPageUrl = string.Empty;

                    if (actionContext.DirectNavigation)
                    {
                        // Direct navigation rebuilds the stack from the navigation page, so the
                        // path becomes the navigation page id, a slash, then the alarm page id.
                        navigationPageUrl = $"{Interfaces.Pages.Navigation.Id}/";
                    }

                    await actionContext.NavigationService.NavigateAsync(navigationPageUrl + Pages.Pages.Alarm.Id, pageParameters, actionContext.DirectNavigation);
                }
            }
            catch (Exception ex)
            {
                // Source name and id are null-conditional because SourceEntity may be missing.
                Application.Current.Trace($"An error has occurred while displaying alarm {SourceEntity?.Name} ({SourceEntity?.Id})", ex);
                ToastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        #endregion
    }
}
