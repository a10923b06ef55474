/*
 * Turns a notification action into envelopes. A SendMessageAction gives one SendMessageEnvelope
 * built from the same client, services, entity and notification. Any other action gives an empty
 * list. Unlike the alarm builder, no privilege is checked.
 */
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Commmon;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Workspace.Components.Envelopes;
using Prism.AppModel;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.General.Components.Notifications
{
    internal class SendMessageEnvelopeBuilder : IActionEnvelopeBuilder
    {
        public int Priority => 1;

        public Guid UniqueId => new Guid("{F8F0FEEF-781B-4C2B-98D2-E4B2AFC4EC7D}");

        public Task<List<INotificationEnvelope>> CreateEnvelopesAsync(IWorkspaceSecurityCenterClient scClient,
            IToastMessageService toastService, INavigationService navigationService, Lantedor.Sdk.Rest.Client.Client.Interfaces.IEntity sourceEntity,
            Notification notification, ActionBase action)
        {
            var results = new List<INotificationEnvelope>();
            // The pattern match filters on action type. A null action fails the match and yields
            // no envelope.
            if (action is SendMessageAction sendMessageAction)
				results.Add(new SendMessageEnvelope(scClient, toastService, navigationService, sourceEntity, notification, sendMessageAction));
            // Nothing is awaited, so the list goes back as an already completed task.
            return Task.FromResult(results);
        }

        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Holds no resources, so disposal does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
