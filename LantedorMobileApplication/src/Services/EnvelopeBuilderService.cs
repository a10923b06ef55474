/*
 * Builds the inbox envelopes for one notification from every enabled builder registered among the
 * workspace components. When the security center client reads an action from the notification, the
 * action builders run in ascending Priority order. Then, when it reads an event, the event
 * builders run the same way. Each builder gets the client, toast and navigation services, and its
 * envelopes are appended in turn, so the result is grouped by kind, then by priority.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Envelopes;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// Turns a notification into envelopes with the action and event envelope builders the
    /// modules registered, in order of priority.
    /// </summary>
    public sealed class EnvelopeBuilderService : IEnvelopeBuilderService
    {
        private readonly IWorkspace _workspace;
        private readonly IWorkspaceSecurityCenterClient _scClient;
        private readonly IToastMessageService _toastService;
        private readonly INavigationService _navigationService;

        public EnvelopeBuilderService(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService, INavigationService navigationService)
        {
            _workspace = workspace;
            _scClient = scClient;
            _toastService = toastService;
            _navigationService = navigationService;
        }

        public async Task<IList<INotificationEnvelope>> CreateEnvelopesAsync(IEntity sourceEntity, Notification notification)
        {
            var envelopes = new List<INotificationEnvelope>();
            // A notification can yield both an action and an event, and then both sets of builders
            // contribute; when it yields neither, the result is an empty list.
            if (_scClient.TryGetActionFromNotification(notification, out var action))
            {
                foreach (var builder in _workspace.Components.Get<IActionEnvelopeBuilder>().Where(b => b.IsEnabled).OrderBy(b => b.Priority))
                {
                    // Builders are awaited one after another, so if one throws, the rest are
                    // skipped and no list is returned.
                    envelopes.AddRange(await builder.CreateEnvelopesAsync(_scClient, _toastService, _navigationService, sourceEntity, notification, action));
                }
            }

            if (_scClient.TryGetEventFromNotification(notification, out var theEvent))
            {
                foreach (var builder in _workspace.Components.Get<IEventEnvelopeBuilder>().Where(b => b.IsEnabled).OrderBy(b => b.Priority))
                {
                    envelopes.AddRange(await builder.CreateEnvelopesAsync(_scClient, _toastService, _navigationService, sourceEntity, notification, theEvent));
                }
            }

            return envelopes;
        }
    }
}
