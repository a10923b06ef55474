/*
 * Mailbox of notification envelopes with a settable unread count. It refreshes, empties, destroys
 * single envelopes and inserts lists of them, raising Refreshed and Emptied.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Envelopes;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IMailboxService
    {
        event EventHandler Emptied;

        event EventHandler Refreshed;
        int UnreadCount { get; set; }
        ICollection<INotificationEnvelope> Envelopes { get; }

        Task RefreshMailboxAsync();

        Task EmptyAsync();

        Task DestroyAsync(INotificationEnvelope envelope);

        Task<IList<INotificationEnvelope>> InsertEnvelopesAsync(List<INotificationEnvelope> envelopes);
    }
}
