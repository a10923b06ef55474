/*
 * Builds notification envelopes for alarm-triggered events, but only when the connected client's
 * identity claims grant one specific privilege. The event must also be an AlarmTriggeredEvent. The
 * result is an already completed task holding zero or one envelope. A missing privilege or any
 * other event type gives an empty list.
 */
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Commmon;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Envelopes;
using Prism.AppModel;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.General.Components.Notifications
{
    internal class AlarmTriggeredEnvelopeBuilder : IEventEnvelopeBuilder
    {
        public int Priority => 1;

        public Guid UniqueId => new Guid("{F8F0FEEF-781B-4C2B-98D2-E4B2AFC4EC7D}");

        public Task<List<INotificationEnvelope>> CreateEnvelopesAsync(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService, INavigationService navigationService, IEntity sourceEntity, Notification notification, EventBase theEvent)
        {
            var results = new List<INotificationEnvelope>();

            // The privilege check runs before the type test, so without the privilege nothing is
            // built, even for alarms.
            if (scClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{c1514a8e-a820-4d4b-a51f-e5c5802ca58b}")))
            {
                if (theEvent is AlarmTriggeredEvent alarmTriggeredEvent)
                    results.Add(new AlarmTriggeredEnvelope(scClient, toastService, navigationService, sourceEntity, notification, alarmTriggeredEvent));
            }

            // No work here is awaited, so the list is wrapped in a completed task.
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
