/*
 * Contract only: the registration calls take a PushNotificationRegistration or a registration id,
 * while the inbox calls work on Notification, NotificationUpdate and Guid ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Client
{
    /// <summary>
    /// Registers the device for push messages and reads and clears the user's inbox on the server.
    /// </summary>
    public interface IPushNotificationsManager
    {
        string LastRegisrationId { get; }

        Task<string> RegisterNotificationHandleAsync(PushNotificationRegistration registration);

        Task<IRestResponse> UnregisterNotificationHandleAsync(string registrationId);

        Task<List<PushNotificationActiveRegistration>> GetActiveRegistrations(string tag);

        Task<List<Notification>> GetNotificationsAsync();

        /// <summary>
        /// Each NotificationUpdate carries an entry's UniqueId and the read state to send.
        /// </summary>
        Task UpdateNotificationsAsync(IEnumerable<NotificationUpdate> notificationUpdates);

        /// <summary>
        /// Takes the ids of the entries to clear, unlike ClearAllNotificationsAsync, which takes
        /// none.
        /// </summary>
        Task ClearNotificationsAsync(IEnumerable<Guid> notificationIds);

        Task ClearAllNotificationsAsync();
    }
}
