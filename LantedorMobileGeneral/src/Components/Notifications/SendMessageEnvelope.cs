/*
 * Shows a send-message action as a notification envelope. It uses a message-reply icon and the
 * action's message text as its summary. Running the default action opens the message display.
 */
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.General.Components.Notifications
{
    public class SendMessageEnvelope : Lantedor.Workspace.Components.Envelopes.ActionEnvelope
	{

		public SendMessageEnvelope(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService, INavigationService navigationService, IEntity sourceEntity, Notification notification, SendMessageAction action) :
			base(scClient, toastService, navigationService, sourceEntity, notification, action)
		{
			Icon = Lantedor.Enums.Icons.MessageReply;
			// A null action leaves the summary null here instead of throwing.
			SummaryMessage = action?.Message;
		}

		protected override void ExecuteDefaultAction(NotificationActionContext actionContext)
		{
				this.OnDisplayMessageCommandExecute(actionContext);
		}
	}
}
