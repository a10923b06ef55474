/*
 * Asynchronously builds the notification envelopes for a notification that comes from a given
 * source entity.
 */
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Mobile.Interfaces.Envelopes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Application.Services
{
    public interface IEnvelopeBuilderService
    {
        Task<IList<INotificationEnvelope>> CreateEnvelopesAsync(IEntity sourceEntity, Notification notification);
    }
}
