/*
 * Keeps this session's notification envelopes in an observable collection, newest at index 0,
 * along with an unread count. Inserting skips envelopes already held and adds the rest to the
 * count. Refreshing and emptying both reset the count and raise their own events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// The inbox: the notification envelopes received in this session, newest first.
    /// </summary>
    public sealed class MailboxService : IMailboxService
    {
        private readonly ObservableCollection<INotificationEnvelope> _envelopes = new ObservableCollection<INotificationEnvelope>();

        public event EventHandler Emptied;

        public event EventHandler Refreshed;

        public int UnreadCount { get; set; }

        public ICollection<INotificationEnvelope> Envelopes => _envelopes;

        public Task RefreshMailboxAsync()
        {
            UnreadCount = 0;
            Refreshed?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task EmptyAsync()
        {
            _envelopes.Clear();
            UnreadCount = 0;
            Emptied?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task DestroyAsync(INotificationEnvelope envelope)
        {
            // Removing an envelope leaves UnreadCount unchanged.
            _envelopes.Remove(envelope);
            return Task.CompletedTask;
        }

        public Task<IList<INotificationEnvelope>> InsertEnvelopesAsync(List<INotificationEnvelope> envelopes)
        {
            // Duplicates are found with Contains, so the envelope type's own equality decides.
            // Repeats within the passed list are not filtered, because the check runs before any
            // insert.
            var inserted = envelopes.Where(envelope => !_envelopes.Contains(envelope)).ToList();
            foreach (var envelope in inserted)
            {
                // Inserting each at index 0 reverses the passed order: [a, b] ends up as b, a,
                // then the older envelopes.
                _envelopes.Insert(0, envelope);
            }

            UnreadCount += inserted.Count;
            return Task.FromResult<IList<INotificationEnvelope>>(inserted);
        }
    }
}
