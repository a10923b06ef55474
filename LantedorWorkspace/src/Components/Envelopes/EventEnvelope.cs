/*
 * Base envelope for a server event. It adds only the event to the shared envelope state the base
 * class holds.
 */
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Envelopes
{
    /// <summary>
    /// The envelope of an event the server reported.
    /// </summary>
    public abstract class EventEnvelope : NotificationEnvelopeBase
    {
        /// <summary>
        /// The shared services and source go to the base class. The event is kept for subclasses.
        /// </summary>
        protected EventEnvelope(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification, EventBase theEvent)
            : base(scClient, toastService, navigationService, sourceEntity, notification)
        {
            Event = theEvent;
        }

        /// <summary>
        /// Read-only after construction.
        /// </summary>
        public EventBase Event { get; }
    }
}
