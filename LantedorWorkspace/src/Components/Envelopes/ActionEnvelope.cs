/*
 * Base envelope for a server action. It keeps the action and gives subclasses a handler that opens
 * the message page on the envelope. Navigation failures are traced and shown as a short toast, not
 * thrown.
 */
using System;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Services;
using InterfacePages = Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Envelopes
{
    /// <summary>
    /// The envelope of an action the server sent to the user.
    /// </summary>
    public abstract class ActionEnvelope : NotificationEnvelopeBase
    {
        /// <summary>
        /// The shared services and the source go to the base class. Only the action is kept here.
        /// </summary>
        protected ActionEnvelope(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification, ActionBase action)
            : base(scClient, toastService, navigationService, sourceEntity, notification)
        {
            Action = action;
        }

        public ActionBase Action { get; }

        /// <summary>
        /// Opens the message page on this envelope.
        /// </summary>
        protected async void OnDisplayMessageCommandExecute(NotificationActionContext actionContext)
        {
            try
            {
                // The page gets this envelope itself, along with whether it was reached directly.
                var parameters = new InterfacePages.Message.Parameters { Envelope = this, DirectNavigation = actionContext.DirectNavigation };
                // On direct navigation the path is the navigation page's id, a slash, then the
                // message page's id. Otherwise it is the message page's id alone.
                var prefix = actionContext.DirectNavigation ? $"{InterfacePages.Navigation.Id}/" : string.Empty;
                await actionContext.NavigationService.NavigateAsync(prefix + InterfacePages.Message.Id, parameters, actionContext.DirectNavigation);
            }
            catch (Exception ex)
            {
                Application.Current.Trace($"An error has occurred while displaying the message of {SourceName}", ex);
                // When no toast service was given, the failure is only traced.
                ToastService?.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }
    }
}
