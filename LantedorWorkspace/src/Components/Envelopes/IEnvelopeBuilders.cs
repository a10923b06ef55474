/*
 * Declares two builder contracts with the same shape, one for server actions and one for server
 * events. Each builder turns one payload into a list of envelopes, so one notification can give
 * several envelopes or none. Builders are disposable, and they can be turned on or off through
 * IsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Envelopes
{
    /// <summary>
    /// Makes the envelopes of the actions it knows.
    /// </summary>
    public interface IActionEnvelopeBuilder : IDisposable
    {
        /// <summary>
        /// Identifies the builder.
        /// </summary>
        Guid UniqueId { get; }

        /// <summary>
        /// An ordering value among builders. How it is compared is left to the code that uses the
        /// builders.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Settable, so a builder can be switched off without being removed.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets the shared services, the source entity, the notification and the action, and
        /// returns the envelopes made from them.
        /// </summary>
        Task<List<INotificationEnvelope>> CreateEnvelopesAsync(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification, ActionBase action);
    }

    /// <summary>
    /// Makes the envelopes of the events it knows.
    /// </summary>
    public interface IEventEnvelopeBuilder : IDisposable
    {
        Guid UniqueId { get; }

        int Priority { get; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// The same contract as the action builder, with the event in place of the action.
        /// </summary>
        Task<List<INotificationEnvelope>> CreateEnvelopesAsync(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification, EventBase theEvent);
    }
}
