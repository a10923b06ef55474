/*
 * Wraps the /MobilePushNotifications REST endpoints: registering and unregistering a device
 * handle, listing active registrations for a tag, and reading, updating and deleting notification
 * entries. Registration remembers the last request in PendingRegistration even when _client.Rest
 * is null, and keeps the returned id in LastRegisrationId. The other methods send their requests
 * through _client.Rest directly and keep no state.
 */
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Client
{
    public sealed class PushNotificationsManager : IPushNotificationsManager
    {
        private readonly SecurityCenterClient _client;

        internal PushNotificationRegistration PendingRegistration { get; private set; }
        public string LastRegisrationId { get; private set; }

        internal PushNotificationsManager(SecurityCenterClient scClient)
        {
            _client = scClient;
        }

        public async Task<string> RegisterNotificationHandleAsync(PushNotificationRegistration registration)
        {
            // Stored before the connection check, so a request made while _client.Rest is null is
            // still kept as pending.
            PendingRegistration = registration;
            if (_client.Rest != null)
            {
                var response = await _client.Rest.ExecuteRequestAsync("/MobilePushNotifications/Registration", "POST", JsonConvert.SerializeObject(registration));
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    _client.DiagnosticManager.TraceLocal("Debug", nameof(PushNotificationsManager), "Registered for push notifications.", string.Empty);
                    // The id is read from the RegistrationId field of the response. On failure, or
                    // without a connection, the method returns an empty string instead.
                    LastRegisrationId = response.GetFieldFromResponse<string>("RegistrationId");
                    return LastRegisrationId;
                }
                else
                {
                    _client.DiagnosticManager.TraceLocal("Warning", nameof(PushNotificationsManager), "Failed to register for push notifications.", $"Http response: {response.StatusCode}");
                }
            }
            else
            {
                _client.DiagnosticManager.TraceLocal("Debug", nameof(PushNotificationsManager), "Did not register for push notifications.", $"Rest connection is not created. Is registration pending: {PendingRegistration != null}.");
            }
            return string.Empty;
        }

        public Task<IRestResponse> UnregisterNotificationHandleAsync(string registrationId)
        {
            // A null or empty id sends nothing and returns a synthetic OK response. The debug
            // trace is written before the DELETE is sent, whatever its result.
            if (!string.IsNullOrEmpty(registrationId))
            {
                _client.DiagnosticManager.TraceLocal("Debug", nameof(PushNotificationsManager), "Unregistered from push notifications.", string.Empty);
                return _client.Rest.ExecuteRequestAsync("/MobilePushNotifications/Registration/" + registrationId, "DELETE");
            }
            return Task.FromResult<IRestResponse>(new RestResponse(HttpStatusCode.OK, false));
        }

        public async Task<List<PushNotificationActiveRegistration>> GetActiveRegistrations(string tag)
        {
            List<PushNotificationActiveRegistration> result = new List<PushNotificationActiveRegistration>();

            // The tag is appended to the path by plain concatenation. A non-OK status yields an
            // empty list.
            var response = await _client.Rest.ExecuteRequestAsync("/MobilePushNotifications/Registration/" + tag, "GET");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var list = response.GetList();
                foreach (var registration in list)
                {
                    var deserializedRegistration = PushNotificationActiveRegistration.FromJObject(registration);
                    result.Add(deserializedRegistration);
                }
            }
            return result;
        }

        public async Task<List<Notification>> GetNotificationsAsync()
        {
            // There are three outcomes: null when there is no REST connection, the deserialized
            // list on OK, and an exception for any other status.
            if (_client.Rest is null) return null;

            var response = await _client.Rest.ExecuteRequestAsync("/MobilePushNotifications/Entries", "GET", "");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var notifications = JsonConvert.DeserializeObject<List<Notification>>(response.Body);
                return notifications;
            }

            throw new Exception($"Unable to retreive notifications ({response.StatusCode})");
        }

        public Task UpdateNotificationsAsync(IEnumerable<NotificationUpdate> notificationUpdates)
        {
            // Json.NET serializes the whole sequence into one array, so all updates go in a single
            // POST.
            var body = JArray.FromObject(notificationUpdates);
            return _client.Rest.ExecuteRequestAsync("/MobilePushNotifications/EntryUpdates", "POST", body.ToString());
        }

        public async Task ClearNotificationsAsync(IEnumerable<Guid> notificationIds)
        {
            // Sends one DELETE per id, awaited in turn. The responses are not inspected, so a
            // failed delete does not stop the loop.
            foreach (var notificationId in notificationIds)
            {
                // Clear notification using identifier.
#pragma warning disable CS4014
                await _client.Rest.ExecuteRequestAsync($"/MobilePushNotifications/Entries/{notificationId}", "DELETE", "");
#pragma warning restore
            }
        }

        /// <summary>
        /// A single DELETE on the collection endpoint, unlike the per-id loop above.
        /// </summary>
        public Task ClearAllNotificationsAsync()
        {
            //Clear all notifications
            return _client.Rest.ExecuteRequestAsync("/MobilePushNotifications/Entries", "DELETE", "");
        }
    }
}
